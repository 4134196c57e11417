using System;

namespace Calrefen.TORMEREX {
    /// <summary>
    /// Succeeded is the implicit value 0, so default(TORMEREXResult) reads as Succeeded.
    /// </summary>
    public enum TORMEREXResult
    {
        /// <summary>
        /// The operation has been processed successfully.
        /// </summary>
        Succeeded,
        /// <summary>
        /// An unexpected error occurred.
        /// </summary>
        Failed,
        /// <summary>
        /// The requested operation is not supported by the device.
        /// </summary>
        NotSupported,
        /// <summary>
        /// An invalid handle was passed.
        /// </summary>
        InvalidHandle,
        /// <summary>
        /// An invalid argument was passed.
        /// </summary>
        InvalidArguments,
        /// <summary>
        /// The connecting to the device failed.
        /// </summary>
        NotConnected,
        /// <summary>
        /// It is not possible to backup and restore the devices flash memory.
        /// Because there is no valid data found.
        /// </summary>
        NoDataFound,
        InvalidCallerThread
    }

    /// <summary>
    /// The implicit values are Idle 0, Snapshot 1 and Streaming 2.
    /// </summary>
    public enum TORMEREXScanMode
    {
        Idle,
        Snapshot,
        Streaming
    }

    public enum TORMEREXScanAction
    {
        /// <summary>
        /// LED=OFF, AUTO-MODE=ON
        /// </summary>
        None,
        /// <summary>
        /// LED=OFF, AUTO-MODE=OFF
        /// </summary>
        Snapshot,
        /// <summary>
        /// LED=ON, AUTO-MODE=ON 
        /// </summary>
        Streaming
    }

    public enum TORMEREXScanStrategy
    {
        Default = 0,
        Raw = 1,
        RawTwoPair = 2,
        RawAntiglare = 3,
    }

    [Flags]
    public enum TORMEREXResetFlags
    {
        /// <summary>
        /// No special measures will be done. (reboot is not yet supported)
        /// </summary>
        None = 0,

        /// <summary>
        /// (not yet supported)
        /// </summary>
        Reboot = 1,

        /// <summary>
        /// Enter MRU-firmware (==disables application firmware) and set the device into a state, that is neccessary for backup.
        /// </summary>
        PreFactory = 0xff00,
    }

    [Flags]
    public enum TORMEREXPowerSupplyFlags
    {
        None = 0,

        Adapter = 1,

        Battery = 2,

        Ethernet = 4,

        Usb = 8,
    }

    public enum TORMEREXPowerMode
    {
        /// <summary>
        /// Do not use it.
        /// </summary>
        Active = 0,

        /// <summary>
        /// Do not use it.
        /// </summary>
        Sleep = 1,

        /// <summary>
        /// Put '9100' into hibernate and save battery. Wake-up via connect the USB
        /// </summary>
        Hibernate = 2,

        /// <summary>
        /// Do not use it.
        /// </summary>
        ActiveNoPowerSave = 3,
    }

    public enum TORMEREXPageMode
    {
        Default = 0,

        Front = 1,

        Back = 2,

        /// <summary>
        /// Both takes the implicit value 3, which equals Front | Back, although this enum is not
        /// marked Flags.
        /// </summary>
        Both
    }

    public enum TORMEREXRfidOperatingMode
    {
        /// <summary>
        /// Power Down
        /// </summary>
        [System.ComponentModel.Description("Power Down")]
        PowerDown,

        /// <summary>
        /// Power Up
        /// </summary>
        [System.ComponentModel.Description("Power Up")]
        PowerUp,

        /// <summary>
        /// Maintenance Mode
        /// </summary>
        [System.ComponentModel.Description("Maintenance Mode")]
        Maintenance,

        /// <summary>
        /// Leave Maintenance Mode
        /// </summary>
        [System.ComponentModel.Description("Leave Maintenance Mode")]
        LeaveMaintenance,

        /// <summary>
        /// Reset RDR RF Driver
        /// </summary>
        [System.ComponentModel.Description("Reset")]
        Reset
    }

    public enum TORMEREXOperatingMode
    {
        /// <summary>
        /// Unknown Mode
        /// </summary>
        [System.ComponentModel.Description("Unknown Mode")]
        Unknown = 0,

        /// <summary>
        /// USB Mode
        /// </summary>
        [System.ComponentModel.Description("USB Mode")]
        Usb = 1,

        /// <summary>
        /// BLUETOOTH Mode
        /// </summary>
        [System.ComponentModel.Description("BLUETOOTH Mode")]
        Bluetooth = 0x11,

        /// <summary>
        /// BLUETOOTH Configuration Mode
        /// </summary>
        [System.ComponentModel.Description("BLUETOOTH Configuration Mode")]
        BluetoothConfig = 0x12,

        /// <summary>
        /// Factory Mode
        /// </summary>
        [System.ComponentModel.Description("Factory Mode")]
        Factory = 0x20,
    }

    public enum TORMEREXSensorResolution : uint
    {
        /// <summary>
        /// Autoselect sets every bit of the uint base type, so it cannot clash with any of the
        /// small resolution values below.
        /// </summary>
        Autoselect = 0xffffffff,
        Full = 0,
        Half = 17,
        Quarter = 34,
    }

    [Flags]
    public enum TORMEREXUvDullResultFlags
    {
        None = 0,

        OverallCheckAvailable = 1,

        OverallIsDull = 2,

        DocumentCheckAvailable = 4,

        DocumentIsDull = 8,

        MrzCheckAvailable = 16,

        MrzIsDull = 32,

        FaceCheckAvailable = 64,

        FaceIsDull = 128
    }

    [Flags]
    internal enum DeviceCreationFlag
    {
        /// <summary>
        /// Connect and Exclusive are separate bits, so they can be combined; for example Connect |
        /// Exclusive is 3.
        /// </summary>
        Connect = 1,
        Exclusive = 2,
        SkipInit = 4,
        /// <summary>
        /// Default has the same value as Exclusive, so it does not include Connect, and both names
        /// print as the same value.
        /// </summary>
        Default = 2,
    }

    [Flags]
    internal enum Event
    {
        None = 0,
        GeneralDeviceListChanged = 1,
        DeviceArrival = 256,
        DeviceRemoval = 512,
        DeviceBarcode = 1024,
        DeviceMsr = 2048,
        DeviceOcr = 4096,
        DevicePowerModeChanged = 8192,
        DeviceImageAvailable = 16384,
        DeviceImageRequestDone = 32768,
        DeviceDocumentStatusChanged = 65536,
        /// <summary>
        /// This value is not a single bit, so test it with an exact comparison rather than HasFlag.
        /// </summary>
        DeviceSerialStreamReceiveData = 73728,
        DeviceProximity = 131072,
        /// <summary>
        /// All is -1, which sets every bit, so it matches any combination of the events above.
        /// </summary>
        All = -1,
    }
}
