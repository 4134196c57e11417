/*
 * Carries one progress number to event handlers; the constructor stores it as given, with no range
 * check, and the private setter keeps it fixed afterward.
 */
using System;

namespace DeviceUpdater.Model.Device
{
    public class UpdateProgressChangedEventArgs : EventArgs
    {
        private int _progressValue;

        public int ProgressValue {
            get {
                return _progressValue;
            }
            private set {
                _progressValue = value;
            }
        }

        public UpdateProgressChangedEventArgs(int progressValue)
        {
            ProgressValue = progressValue;
        }
    }
}
