using System.Linq;
using Calrefen.TORMEREX;

namespace DeviceUpdater.Utils
{
    /// <summary>
    /// Extensions for the TORMEREX device objects.
    /// </summary>
    internal static class TORMEREXExtensions
    {
        /// <summary>
        /// True when the device is attached, or when it has been enumerated again under a path
        /// with the given start, as after a reboot.
        /// </summary>
        public static bool IsPlugged(TORMEREXDevice device, string startOfDevicePath)
        {
            return device.IsPlugged()
                   || TORMEREXDeviceManager.EnumDevices().Any(path => path.StartsWith(startOfDevicePath));
        }
    }
}
