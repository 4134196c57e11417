using System;
using Calrefen.SwipeReaderDevAPI;

namespace DeviceUpdater.Model.Device
{
    /// <summary>
    /// Receives the swipe reader API's update progress and raises it as update events.
    /// </summary>
    internal class SwipeReaderUpdateInfoHandler : UpdateInfoHandler
    {
        public event EventHandler<UpdateProgressChangedEventArgs> FirmwareUpdateProgressChanged;

        public event EventHandler<UpdateFinishedEventArgs> FirmwareUpdateFinished;

        /// <summary>
        /// Called by the API for each line sent (nCurrentLine of nLines) and once with finishedIn
        /// set when the update has ended, success telling how.
        /// </summary>
        public override int OnEvent(int nCurrentLine, int nLines, int finishedIn, int success, SWIGTYPE_p_void optional)
        {
            if (finishedIn != 0)
            {
                if (FirmwareUpdateFinished != null)
                {
                    FirmwareUpdateFinished(this, new UpdateFinishedEventArgs(success != 0));
                }
            }
            else if (FirmwareUpdateProgressChanged != null && nLines > 0)
            {
                FirmwareUpdateProgressChanged(this, new UpdateProgressChangedEventArgs((int)((float)nCurrentLine / nLines * 100)));
            }
            return 0;
        }
    }
}
