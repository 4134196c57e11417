using System;

namespace Calrefen.TORMEREX
{
    /// <summary>
    /// Provides information about a debug event.
    /// </summary>
    public class TORMEREXDebugEventArgs : System.EventArgs
    {
        private TORMEREXLogLevel _logLevel;
        private string _message;
        /// <summary>
        /// Native context handle passed in by the wrapper; this class only stores it and never
        /// reads it.
        /// </summary>
        private IntPtr _context;

        /// <summary>
        /// Internal so that only the wrapper can raise these events.
        /// </summary>
        internal TORMEREXDebugEventArgs(TORMEREXLogLevel logLevel, string message, IntPtr context)
        {
            _logLevel = logLevel;
            _message = message;
            _context = context;
        }

        /// <summary>
        /// Level of the debug message.
        /// </summary>
        public TORMEREXLogLevel LogLevel
        {
            get
            {
                return _logLevel;
            }
        }

        /// <summary>
        /// The debug message.
        /// </summary>
        public string Message
        {
            get
            {
                return _message;
            }
        }
    }
}
