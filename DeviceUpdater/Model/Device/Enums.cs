namespace DeviceUpdater.Model.Device
{
    /// <summary>
    /// The device types; a scan tries them in this order.
    /// </summary>
    public enum CalrefenDeviceTypes
    {
        Unknown,
        SwipeReaderDevice,
        CompositeDeviceBgr04,
        PageScanDevice,
        QueueBusterDevice,
        IconDevice,
        CalrefenSmartCardReaderDevice,
        DDevApiSwipeReaderDevice,
        Id1Scanner,
        Penta4XDevice
    }

    /// <summary>
    /// Buzzer volume as the device configuration's DefLoud attribute holds it; None when unknown.
    /// </summary>
    public enum BuzzerVolume
    {
        None = -1,
        Off = 0,
        Low = 1,
        Medium = 2,
        High = 3
    }

    /// <summary>
    /// The EEPROM keys of the device identification data.
    /// </summary>
    public enum EepromKeys
    {
        SerialNo,
        ProdId,
        PcbRev
    }

    /// <summary>
    /// How update progress is reported: by the device, or simulated over time.
    /// </summary>
    public enum UpdateProgressType
    {
        Device,
        Simulated
    }

    /// <summary>
    /// Results of the PageScanApi library's direct exports, in the order of the psa* codes of
    /// Calrefen.FullPage.PageScanApi.
    /// </summary>
    public enum TPSAResult
    {
        Success,
        Fail,
        Device_NotFound,
        Device_NotConnected,
        Device_AlreadyConnected,
        Device_UnexpectedAnswer,
        UnkownError,
        Intf_InvalidBufferSize,
        Intf_NotCalibrated,
        UnsupportedFunction
    }

    /// <summary>
    /// Interface of all Calrefen devices.
    /// </summary>
    public interface ICalrefenDevice
    {
    }
}
