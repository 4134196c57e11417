using System;

namespace Calrefen.TORMEREX
{
    /// <summary>
    /// Provides information about a power mode changed event.
    /// </summary>
    public class TORMEREXPowerModeChangedEventArgs : System.EventArgs
    {
        /// <summary>
        /// Native context handle passed in by the wrapper; this class only stores it and never
        /// reads it.
        /// </summary>
        private IntPtr _context;
        private TORMEREXPowerMode _powerMode;

        /// <summary>
        /// Internal so that only the wrapper can raise these events.
        /// </summary>
        internal TORMEREXPowerModeChangedEventArgs(IntPtr context, TORMEREXPowerMode powerMode)
        {
            _context = context;
            _powerMode = powerMode;
        }

        /// <summary>
        /// The power mode of the device.
        /// </summary>
        public TORMEREXPowerMode PowerMode
        {
            get
            {
                return _powerMode;
            }
        }
    }
}
