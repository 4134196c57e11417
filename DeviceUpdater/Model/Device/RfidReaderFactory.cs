using System.Linq;
using DeviceUpdater.Controller;
using DeviceUpdater.Utils;

namespace DeviceUpdater.Model.Device
{
    /// <summary>
    /// Finds the RFID reader of a device by the RfidConfig table, which maps "VID_PID" (four
    /// upper-case hex digits each) to the start of the PC/SC reader name.
    /// </summary>
    public static class RfidReaderFactory
    {
        /// <summary>
        /// Returns null when the device type has no RFID reader or none of its readers is attached.
        /// </summary>
        public static RfidReader CreateRfidReader(int vid, int pid)
        {
            string readerNameStart = (string)MainController.Instance._rfidConfigTable[vid.ToString("X4") + "_" + pid.ToString("X4")];
            if (readerNameStart == null)
            {
                return null;
            }
            string readerName = WinSCard.ListReaders(WinSCard.EstablishContext()).FirstOrDefault(name => name.StartsWith(readerNameStart));
            return readerName == null ? null : new RfidReader(readerName);
        }
    }
}
