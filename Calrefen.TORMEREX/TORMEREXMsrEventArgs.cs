using System;

namespace Calrefen.TORMEREX
{
    /// <summary>
    /// Provides information about a magnetic stripe event.
    /// </summary>
    public class TORMEREXMsrEventArgs : System.EventArgs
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

        /// <summary>
        /// Internal so that only the wrapper can raise these events.
        /// </summary>
        internal TORMEREXMsrEventArgs(int index, IntPtr context, string content, int timestampHigh, int timestampLow)
        {
            _index = index;
            _context = context;
            _content = content;
            _timestampHigh = timestampHigh;
            _timestampLow = timestampLow;
        }

        /// <summary>
        /// Zero-based index of the magnetic stripe reader.
        /// </summary>
        public int Index
        {
            get
            {
                return _index;
            }
        }

        /// <summary>
        /// The magnetic stripe data read.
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
    }
}
