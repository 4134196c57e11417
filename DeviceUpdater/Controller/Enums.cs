namespace DeviceUpdater.Controller
{
    /// <summary>
    /// Execution mode of the program. Only Normal shows the window's dialogs; Silent hides the
    /// window, and Silent and Unattended package runs exit by themselves.
    /// </summary>
    public enum ExecModes
    {
        Normal,
        Silent,
        Unattended
    }

    /// <summary>
    /// Exit codes of a /dump run.
    /// </summary>
    public enum DumpReturnCodes
    {
        DumpSuccess,
        DumpError,
        DumpErrorFile
    }

    /// <summary>
    /// Exit codes of an update package run; NO_DUP when no package was given.
    /// </summary>
    public enum DupReturnCodes
    {
        NO_DUP,
        DUP_SUCCESS,
        DUP_ERROR,
        DUP_ERROR_NO_FILE,
        DUP_ERROR_NO_DEVICE,
        DUP_ERROR_TIMEOUT,
        DUP_ERROR_FIRMWARE,
        DUP_ERROR_CONFIG,
        DUP_ERROR_DISPLAY_FONT,
        DUP_ERROR_DISPLAY_IMAGE,
        DUP_ERROR_RFID_CONFIG,
        DUP_ERROR_NO_RFID,
        DUP_ERROR_LICENSE
    }

    /// <summary>
    /// The states of the update package state machine that MainController's timer drives.
    /// </summary>
    internal enum DeviceUpdatePackageHandlingSteps
    {
        Connect,
        Update,
        Reconnect,
        Finish,
        Error
    }

    /// <summary>
    /// How AsyncScanAndConnect chooses the device types it tries.
    /// </summary>
    internal enum ConnectMethods
    {
        Search,
        SpecificDeviceType,
        ExcludingDeviceTypes
    }
}
