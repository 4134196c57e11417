using System;
using System.Drawing;

namespace Calrefen.TORMEREX
{
    /// <summary>
    /// Provides information about an OCR event.
    /// </summary>
    public class TORMEREXOcrEventArgs : System.EventArgs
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
        private Rectangle _roi;

        /// <summary>
        /// Internal so that only the wrapper can raise these events.
        /// </summary>
        internal TORMEREXOcrEventArgs(int index, IntPtr context, string content, int timestampHigh, int timestampLow, int imagePage, Rectangle roi)
        {
            _index = index;
            _context = context;
            _content = content;
            _timestampHigh = timestampHigh;
            _timestampLow = timestampLow;
            _imagePage = imagePage;
            _roi = roi;
        }

        /// <summary>
        /// Zero-based index of the OCR reader.
        /// </summary>
        public int Index
        {
            get
            {
                return _index;
            }
        }

        /// <summary>
        /// The OCR data read.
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
        /// Page of the image the data was read from.
        /// </summary>
        public int ImagePage
        {
            get
            {
                return _imagePage;
            }
        }

        /// <summary>
        /// Region the data was read from; empty if there is none.
        /// </summary>
        public Rectangle Roi
        {
            get
            {
                return _roi;
            }
        }
    }
}
