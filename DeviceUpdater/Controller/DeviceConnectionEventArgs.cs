/*
 * Event data that carries one connection status flag, set when the event is created.
 */
using System;

namespace DeviceUpdater.Controller
{
    internal class DeviceConnectionEventArgs : EventArgs
    {
        public bool Status { get; set; }

        public DeviceConnectionEventArgs(bool status)
        {
            Status = status;
        }
    }
}
