using System;

namespace Calrefen.TORMEREX
{
    /// <summary>
    /// Provides information about a serial stream receive event.
    /// </summary>
    public class TORMEREXSerialStreamReceiveEventArgs : System.EventArgs
    {
        private int _streamId;
        private byte[] _data;

        /// <summary>
        /// Internal so that only the wrapper can raise these events.
        /// </summary>
        internal TORMEREXSerialStreamReceiveEventArgs(int streamId, byte[] data)
        {
            _streamId = streamId;
            _data = data;
        }

        /// <summary>
        /// ID of the serial stream the data was received on.
        /// </summary>
        public int StreamId
        {
            get
            {
                return _streamId;
            }
        }

        /// <summary>
        /// The data received.
        /// </summary>
        public byte[] Data
        {
            get
            {
                return _data;
            }
        }
    }
}
