using System;

namespace Calrefen.TORMEREX
{
    /// <summary>
    /// Provides information about an image available event.
    /// </summary>
    public class TORMEREXImageAvailableEventArgs : System.EventArgs
    {
        /// <summary>
        /// Native context handle passed in by the wrapper; this class only stores it and never
        /// reads it.
        /// </summary>
        private IntPtr _context;
        private TORMEREXScanImageData _imageData;

        /// <summary>
        /// Internal so that only the wrapper can raise these events.
        /// </summary>
        internal TORMEREXImageAvailableEventArgs(IntPtr context, TORMEREXScanImageData imageData)
        {
            _context = context;
            _imageData = imageData;
        }

        /// <summary>
        /// The image.
        /// </summary>
        public TORMEREXScanImageData ImageData
        {
            get
            {
                return _imageData;
            }
        }
    }
}
