using System;

namespace DeviceUpdater.Utils
{
    /// <summary>
    /// Values shared by the log output of the device updates.
    /// </summary>
    internal static class LogHelper
    {
        /// <summary>
        /// Start time of the last firmware transfer.
        /// </summary>
        public static DateTime UpdateStart { get; set; }
    }
}
