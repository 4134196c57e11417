using System.Xml.Serialization;

namespace DeviceUpdater.Controller
{
    /// <summary>
    /// The root of an update package's defaults_config.xml.
    /// </summary>
    [XmlRoot("DeviceUpdatePackage")]
    public class DeviceUpdatePackage
    {
        public DupSettings DupSettings = new DupSettings();

        /// <summary>
        /// The device setups; the first whose regexes all match the connected device is used.
        /// </summary>
        [XmlArrayItem("DeviceUpdate")]
        public DeviceUpdate[] OriginalDeviceSetup = new DeviceUpdate[0];
    }

    /// <summary>
    /// How the package runs and what it says when no device is found.
    /// </summary>
    public class DupSettings
    {
        public ExecModes ExecMode;

        public DupSettingsNoDeviceFoundMessageBoxIcon NoDeviceFoundMessageBoxIcon;

        public string NoDeviceFoundMessageBoxText;

        public string NoDeviceFoundMessageBoxTitle;

        /// <summary>
        /// Folder of the update log; environment variables are expanded. Empty: no log.
        /// </summary>
        public string UpdateLogDir { get; set; }
    }

    /// <summary>
    /// The message box icons a package may name, by their MessageBoxIcon names.
    /// </summary>
    public enum DupSettingsNoDeviceFoundMessageBoxIcon
    {
        None,
        Hand,
        Question,
        Exclamation,
        Asterisk,
        Stop,
        Error,
        Warning,
        Information
    }

    /// <summary>
    /// The steps for the devices whose "VID_PID_FIRMWARE" matches every SetupRegex.
    /// </summary>
    public class DeviceUpdate
    {
        private string[] _setupRegex = new string[0];

        /// <summary>
        /// Empty, not null, when the setup names no regex: it then matches every device.
        /// </summary>
        [XmlElement("SetupRegex")]
        public string[] SetupRegex
        {
            get { return _setupRegex; }
            set { _setupRegex = value ?? new string[0]; }
        }

        public DeviceUpdateStepType BeginWith;

        [XmlIgnore]
        public bool BeginWithSpecified;

        public bool ForceFwUpdate;

        [XmlIgnore]
        public bool ForceFwUpdateSpecified;

        public int FwUpdateTimeout;

        [XmlIgnore]
        public bool FwUpdateTimeoutSpecified;

        [XmlElement("Firmware", typeof(DeviceUpdateStepFirmware))]
        [XmlElement("Configuration", typeof(DeviceUpdateStepConfiguration))]
        [XmlElement("DisplayFont", typeof(DeviceUpdateStepDisplayFont))]
        [XmlElement("DisplayImage", typeof(DeviceUpdateStepDisplayImage))]
        [XmlElement("RfidConfiguration", typeof(DeviceUpdateStepRfidConfiguration))]
        [XmlElement("License", typeof(DeviceUpdateStepLicense))]
        public object[] Items = new object[0];
    }

    /// <summary>
    /// One update step: its file name (relative to the package folder of its kind) and its order.
    /// </summary>
    public class DeviceUpdateStep
    {
        [XmlAttribute]
        public int Order;

        [XmlText]
        public string Value { get; set; }
    }

    public class DeviceUpdateStepFirmware : DeviceUpdateStep
    {
        /// <summary>
        /// Milliseconds to wait for the device to reboot after the update; 15 minutes when not given.
        /// </summary>
        [XmlAttribute]
        public int UpdateTimeout = 900000;

        [XmlAttribute]
        public bool ForceUpdate;

        /// <summary>
        /// The version in the file; empty to read it from the file's first line.
        /// </summary>
        [XmlAttribute]
        public string Version;
    }

    public class DeviceUpdateStepConfiguration : DeviceUpdateStep
    {
    }

    public class DeviceUpdateStepDisplayFont : DeviceUpdateStep
    {
        [XmlAttribute]
        public bool Reboot;
    }

    public class DeviceUpdateStepDisplayImage : DeviceUpdateStep
    {
        [XmlAttribute]
        public int Page;

        [XmlAttribute]
        public int Pos;

        [XmlAttribute]
        public bool Reboot;
    }

    public class DeviceUpdateStepRfidConfiguration : DeviceUpdateStep
    {
        [XmlAttribute]
        public bool Reboot;

        [XmlAttribute]
        public bool RfidReaderMandatory;
    }

    public class DeviceUpdateStepLicense : DeviceUpdateStep
    {
        [XmlAttribute]
        public bool Reboot;
    }

    /// <summary>
    /// The kinds of update steps.
    /// </summary>
    public enum DeviceUpdateStepType
    {
        Undefined,
        Firmware,
        Configuration,
        DisplayImage,
        DisplayFont,
        RfidConfiguration,
        License
    }
}
