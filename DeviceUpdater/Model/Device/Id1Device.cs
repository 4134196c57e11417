namespace DeviceUpdater.Model.Device {
    /// <summary>
    /// A class for management of an ID1 scanner.
    /// </summary>
    internal class Id1Device : DDevApiDevice {
        /// <summary>
        /// Creates new instance of Id1Device class.
        /// </summary>
        public Id1Device() : base("ID1\\*", "ID1\\") {
            _deviceType = CalrefenDeviceTypes.Id1Scanner;

            _deviceTypeNames                = new string[] { "ID1 Scanner" };
            _vid                            = 0x1ACA;
            _pid                            = 0x0203;

            _supportsDisplay                = false;
            _supportsFont                   = false;
        }
    }
}
