/*
 * Carries the outcome of a device update to event handlers as a success flag plus a status text;
 * both are fixed at construction, since their setters are private.
 */
using System;

namespace DeviceUpdater.Model.Device
{
    public class UpdateFinishedEventArgs : EventArgs
    {
        private string _statusText;
        public string StatusText {
            get {
                return _statusText;
            }
            private set {
                _statusText = value;
            }
        }

        private bool _successful;

        public bool Successful {
            get {
                return _successful;
            }
            private set {
                _successful = value;
            }
        }

        /// <summary>
        /// The one-argument form stores an empty string as the status text rather than leaving it
        /// null.
        /// </summary>
        public UpdateFinishedEventArgs(bool successful)
        {
            this.Successful = successful;
            this.StatusText = "";
        }

        public UpdateFinishedEventArgs(bool successful, string statusText)
        {
            this.Successful = successful;
            this.StatusText = statusText;
        }
    }
}
