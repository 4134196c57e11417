using System;

namespace Calrefen.TORMEREX
{
    /// <summary>
    /// Provides information about an image request done event.
    /// </summary>
    public class TORMEREXImageRequestDoneEventArgs : System.EventArgs
    {
        /// <summary>
        /// Native context handle passed in by the wrapper; this class only stores it and never
        /// reads it.
        /// </summary>
        private IntPtr _context;

        /// <summary>
        /// Internal so that only the wrapper can raise these events.
        /// </summary>
        internal TORMEREXImageRequestDoneEventArgs(IntPtr context)
        {
            _context = context;
        }
    }
}
