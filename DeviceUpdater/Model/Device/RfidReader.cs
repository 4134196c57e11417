using System;
using DeviceUpdater.Utils;

namespace DeviceUpdater.Model.Device
{
    /// <summary>
    /// The RFID reader of a device, reached over PC/SC by its reader name.
    /// </summary>
    public class RfidReader : IDisposable
    {
        private IntPtr _contextHandle;
        private IntPtr _readerHandle;

        public RfidReader(string readerName)
        {
            ReaderName = readerName;
        }

        public string ReaderName { get; private set; }

        public bool IsConnected()
        {
            return _readerHandle != IntPtr.Zero;
        }

        public void Connect()
        {
            _contextHandle = WinSCard.EstablishContext();
            _readerHandle = WinSCard.Connect(_contextHandle, ReaderName);
        }

        public void Disconnect()
        {
            WinSCard.Disconnect(_readerHandle);
            _readerHandle = IntPtr.Zero;
        }

        /// <summary>
        /// Sends one APDU to the reader; its answer is not evaluated.
        /// </summary>
        public void SendApdu(byte[] apdu)
        {
            WinSCard.Control(_readerHandle, apdu);
        }

        public void Dispose()
        {
            if (IsConnected())
            {
                Disconnect();
            }
        }
    }
}
