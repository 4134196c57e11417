using System;

namespace Calrefen.TORMEREX
{
    /// <summary>
    /// Provides information about a barcode event.
    /// </summary>
    public class TORMEREXBarcodeEventArgs : System.EventArgs
    {
        private int _index;
        /// <summary>
        /// Native context handle passed in by the wrapper; this class only stores it and never
        /// reads it.
        /// </summary>
        private IntPtr _context;
        private string _content;
        private int _timestampHigh;
        private int _timestampLow;
        private int _imagePage;

        /// <summary>
        /// Internal so that only the wrapper can raise these events.
        /// </summary>
        internal TORMEREXBarcodeEventArgs(int index, IntPtr context, string content, int timestampHigh, int timestampLow, int imagePage)
        {
            _index = index;
            _context = context;
            _content = content;
            _timestampHigh = timestampHigh;
            _timestampLow = timestampLow;
            _imagePage = imagePage;
        }

        /// <summary>
        /// Zero-based index of the barcode reader.
        /// </summary>
        public int Index
        {
            get
            {
                return _index;
            }
        }

        /// <summary>
        /// The barcode read.
        /// </summary>
        public string Content
        {
            get
            {
                return _content;
            }
        }

        /// <summary>
        /// High part of the timestamp of the read.
        /// </summary>
        public int TimestampHigh
        {
            get
            {
                return _timestampHigh;
            }
        }

        /// <summary>
        /// Low part of the timestamp of the read.
        /// </summary>
        public int TimestampLow
        {
            get
            {
                return _timestampLow;
            }
        }

        /// <summary>
        /// Page of the image the barcode was read from.
        /// </summary>
        public int ImagePage
        {
            get
            {
                return _imagePage;
            }
        }
    }
}
