using System;

namespace Calrefen.TORMEREX
{
    /// <summary>
    /// Provides information about a proximity event.
    /// </summary>
    public class TORMEREXProximityEventArgs : System.EventArgs
    {
        /// <summary>
        /// Native context handle passed in by the wrapper; this class only stores it and never
        /// reads it.
        /// </summary>
        private IntPtr _context;
        private int _proximity;
        private int _brightness;

        /// <summary>
        /// Internal so that only the wrapper can raise these events.
        /// </summary>
        internal TORMEREXProximityEventArgs(IntPtr context, int proximity, int brightness)
        {
            _context = context;
            _proximity = proximity;
            _brightness = brightness;
        }

        /// <summary>
        /// Value of the proximity sensor.
        /// </summary>
        public int Proximity
        {
            get
            {
                return _proximity;
            }
        }

        /// <summary>
        /// Value of the brightness sensor.
        /// </summary>
        public int Brightness
        {
            get
            {
                return _brightness;
            }
        }
    }
}
