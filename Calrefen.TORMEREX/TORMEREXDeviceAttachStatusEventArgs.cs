using System;

namespace Calrefen.TORMEREX
{
    /// <summary>
    /// Provides information about a device attach status event.
    /// </summary>
    public class TORMEREXDeviceAttachStatusEventArgs : System.EventArgs
    {
        /// <summary>
        /// Native context handle passed in by the wrapper; this class only stores it and never
        /// reads it.
        /// </summary>
        private IntPtr _context;
        private bool _plugged;

        /// <summary>
        /// Internal so that only the wrapper can raise attach events.
        /// </summary>
        internal TORMEREXDeviceAttachStatusEventArgs(IntPtr context, bool plugged)
        {
            _context = context;
            _plugged = plugged;
        }

        /// <summary>
        /// The device is plugged in or just unplugged.
        /// </summary>
        public bool Plugged
        {
            // True when the device was plugged in, false when it was removed.
            get
            {
                return _plugged;
            }
        }
    }
}
