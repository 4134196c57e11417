namespace DeviceUpdater.Model.Device {
    /// <summary>
    /// A class for management of a QueueBuster device.
    /// </summary>
    internal class QueueBusterDevice : DDevApiDevice {
        /// <summary>
        /// Creates new instance of QueueBusterDevice class.
        /// </summary>
        public QueueBusterDevice() : base("BGR\\*", "BGR\\VID_1ACA&PID_0201") {
            _deviceType = CalrefenDeviceTypes.QueueBusterDevice;

            _deviceTypeNames                = new string[] { "QueueBuster" };
            _vid                            = 0x1ACA;
            _pid                            = 0x0201;

            _supportsDisplay                = true;
            _supportsFont                   = false;
        }
    }
}
