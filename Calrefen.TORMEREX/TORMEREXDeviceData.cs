using System;

namespace Calrefen.TORMEREX
{
    /// <summary>
    /// Data of a device (bootloader, firmware, configuration, ...) to update the device with,
    /// or to be filled by <see cref="TORMEREXDevice.RetrieveDeviceData" />.
    /// </summary>
    public class TORMEREXDeviceData : TORMEREXObject
    {
        /// <summary>
        /// Creates an empty device data object.
        /// </summary>
        public TORMEREXDeviceData()
        {
            IntPtr handle = DDevApiNative.TORMEREXCreateDeviceDataHandle();
            Helper.ThrowIfNull(handle);
            Handle = handle;
        }

        /// <summary>
        /// Sets which parts of the device data are updated or retrieved.
        /// </summary>
        public TORMEREXDeviceDataFlag Flags
        {
            set
            {
                SetProperty(Property.DeviceData.Flags, (int)value);
            }
        }

        /// <summary>
        /// Sets whether the device reboots after the update.
        /// </summary>
        public bool Reboot
        {
            set
            {
                SetProperty(Property.DeviceData.Reboot, value);
            }
        }

        /// <summary>
        /// Sets the bootloader data.
        /// </summary>
        public byte[] Bootloader
        {
            set
            {
                SetProperty(Property.DeviceData.Bootloader, value);
            }
        }

        /// <summary>
        /// Sets the firmware data.
        /// </summary>
        public byte[] Firmware
        {
            set
            {
                SetProperty(Property.DeviceData.Firmware, value);
            }
        }

        /// <summary>
        /// Sets the firmware data of the barcode engine.
        /// </summary>
        public byte[] FirmwareBcr
        {
            set
            {
                SetProperty(Property.DeviceData.FirmwareBcr, value);
            }
        }

        /// <summary>
        /// Gets or sets the configuration data.
        /// </summary>
        public byte[] Configuration
        {
            get
            {
                return GetPropertyData(Property.DeviceData.Configuration);
            }
            set
            {
                SetProperty(Property.DeviceData.Configuration, value);
            }
        }
    }
}
