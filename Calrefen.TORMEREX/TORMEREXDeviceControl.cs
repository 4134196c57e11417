using System;

namespace Calrefen.TORMEREX
{
    /// <summary>
    /// A device control command, executed with <see cref="TORMEREXDevice.ExecuteDeviceControl" />.
    /// </summary>
    public class TORMEREXDeviceControl : TORMEREXObject
    {
        /// <summary>
        /// Creates an empty device control command.
        /// </summary>
        public TORMEREXDeviceControl()
        {
            IntPtr handle = DDevApiNative.TORMEREXCreateDeviceControlHandle();
            Helper.ThrowIfNull(handle);
            Handle = handle;
        }

        /// <summary>
        /// Sets the kind of the command.
        /// </summary>
        public TORMEREXDeviceControlType ControlType
        {
            set
            {
                SetProperty(Property.DeviceControl.ControlType, (int)value);
            }
        }

        /// <summary>
        /// Sets the target position; see <see cref="TORMEREXDeviceControlPosition" />.
        /// </summary>
        public int Position
        {
            set
            {
                SetProperty(Property.DeviceControl.Position, value);
            }
        }
    }
}
