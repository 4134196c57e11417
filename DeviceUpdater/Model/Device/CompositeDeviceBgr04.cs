namespace DeviceUpdater.Model.Device {
    /// <summary>
    /// A class for management of a BGR04 composite device.
    /// </summary>
    internal class CompositeDeviceBgr04 : DDevApiDevice {
        /// <summary>
        /// Creates new instance of CompositeDeviceBgr04 class.
        /// </summary>
        public CompositeDeviceBgr04() : base("BGR\\*", "BGR\\VID_1ACA&PID_0204") {
            _deviceType = CalrefenDeviceTypes.CompositeDeviceBgr04;

            _deviceTypeNames                = new string[] { "BGR04 composite device" };
            _vid                            = 0x1ACA;
            _pid                            = 0x0204;

            _supportsDisplay                = true;
            _supportsFont                   = false;
        }
    }
}
