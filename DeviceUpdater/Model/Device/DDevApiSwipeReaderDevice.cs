namespace DeviceUpdater.Model.Device {
    /// <summary>
    /// A class for management of a swipe reader on the TORMEREX API.
    /// </summary>
    internal class DDevApiSwipeReaderDevice : DDevApiDevice {
        /// <summary>
        /// Creates new instance of DDevApiSwipeReaderDevice class.
        /// </summary>
        public DDevApiSwipeReaderDevice() : base("SR\\*", "SR\\") {
            _deviceType = CalrefenDeviceTypes.DDevApiSwipeReaderDevice;

            _deviceTypeNames                = new string[] { "SwipeReader" };
            _vid                            = 0x1ACA;
            _pid                            = 0x0202;

            _supportsDisplay                = false;
            _supportsFont                   = false;
        }
    }
}
