using System;

namespace Calrefen.TORMEREX
{
    /// <summary>
    /// Provides information about a document status changed event.
    /// </summary>
    public class TORMEREXDocumentStatusChangedEventArgs : System.EventArgs
    {
        /// <summary>
        /// Native context handle passed in by the wrapper; this class only stores it and never
        /// reads it.
        /// </summary>
        private IntPtr _context;
        private TORMEREXDocumentStatusFlag _documentStatus;

        /// <summary>
        /// Internal so that only the wrapper can raise these events.
        /// </summary>
        internal TORMEREXDocumentStatusChangedEventArgs(IntPtr context, TORMEREXDocumentStatusFlag documentStatus)
        {
            _context = context;
            _documentStatus = documentStatus;
        }

        /// <summary>
        /// The document status of the device.
        /// </summary>
        public TORMEREXDocumentStatusFlag DocumentStatus
        {
            get
            {
                return _documentStatus;
            }
        }
    }
}
