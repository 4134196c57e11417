namespace Calrefen.TORMEREX
{
    /// <summary>
    /// Base class of the components of a device (barcode reader, display, led, ...).
    /// A derived class creates its native handle from the handle of <see cref="Device" />.
    /// </summary>
    public class TORMEREXDeviceModule : TORMEREXObject
    {
        private TORMEREXDevice _device;

        /// <summary>
        /// Creates a component of the given device.
        /// </summary>
        /// <param name="device">The device which owns this component</param>
        internal TORMEREXDeviceModule(TORMEREXDevice device)
        {
            _device = device;
        }

        /// <summary>
        /// Gets the device which owns this component.
        /// </summary>
        public TORMEREXDevice Device
        {
            get
            {
                return _device;
            }
        }
    }
}
