/*
 * Hosts the device menu, the status bar and the device data list, and forwards each menu click to
 * MainController.Instance or its connected device. The constructor subscribes to the controller's
 * events: progress goes to SetStatusInfo, each finish to ShowFinished, and connection changes to
 * UpdateGui. UpdateGui refills the list and enables only the items the device supports. Each
 * operation runs through RunOperation, which turns a false result or an exception into a failed
 * finish; background updates return true when started and report their end later by event. List
 * and status changes go through UIThread, for which the constructor creates the handle early.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Calrefen.TORMEREX.Utils.Utils;
using DeviceUpdater.Controller;
using DeviceUpdater.Model.Device;
using DeviceUpdater.Utils;
using log4net;

namespace DeviceUpdater
{
    /// <summary>
    /// The main window: connects a device, shows its data and runs its updates.
    /// </summary>
    public class Main : Form
    {
        /// <summary>
        /// Writes the enter and leave lines of UpdateGui and the exceptions caught by RunOperation.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(Main));

        /// <summary>
        /// False in Silent mode: the window then stays hidden, also when the message loop shows it.
        /// </summary>
        private bool _visibleEx = true;

        /// <summary>
        /// True from a Connection click until its scan has ended.
        /// </summary>
        private bool _scanning;

        /// <summary>
        /// The menu items start disabled and are set by UpdateGui from the connected device's
        /// Supports flags; they are internal and are read by the window tests.
        /// </summary>
        internal ToolStripMenuItem tsmiConnection;
        internal ToolStripMenuItem tsmiDevice;
        internal ToolStripMenuItem tsmiFirmware;
        internal ToolStripMenuItem tsmiConfigUpdate;
        internal ToolStripMenuItem tsmiConfigSave;
        internal ToolStripMenuItem tsmiBootloader;
        internal ToolStripMenuItem tsmiBarcodeFirmware;
        internal ToolStripMenuItem tsmiFont;
        internal ToolStripMenuItem tsmiImageStore;
        internal ToolStripMenuItem tsmiImageClear;
        internal ToolStripMenuItem tsmiImageUse;
        internal ToolStripMenuItem tsmiLicenseSet;
        internal ToolStripMenuItem tsmiLicenseShow;
        internal ToolStripMenuItem tsmiRfidConfig;
        internal ToolStripMenuItem tsmiBuzzerGet;
        internal ToolStripMenuItem tsmiBuzzerSet;
        internal ToolStripMenuItem tsmiClockGet;
        internal ToolStripMenuItem tsmiClockSet;
        internal ToolStripMenuItem tsmiScrMaintenanceOn;
        internal ToolStripMenuItem tsmiScrMaintenanceOff;
        internal ToolStripMenuItem tsmiReboot;
        /// <summary>
        /// Page and position for the display image operations, each limited to 0..255, and the
        /// volume used when setting the buzzer.
        /// </summary>
        internal NumericUpDown nudPage;
        internal NumericUpDown nudPos;
        internal ComboBox cbBuzzerVolume;
        private FlowLayoutPanel pnlSettings;
        private MenuStrip msMain;
        private ListView lvDeviceInfo;
        private ColumnHeader chProperty;
        private ColumnHeader chValue;
        private StatusStrip ssMain;
        private ToolStripStatusLabel tsslStatus;
        private ToolStripProgressBar tspbProgress;

        /// <summary>
        /// Creates the window and hands it to MainController, whose events it follows.
        /// </summary>
        public Main()
        {
            InitializeComponent();
            // The handle is needed to marshal calls from worker threads, also while hidden.
            CreateHandle();

            MainController.MainForm = this;
            MainController controller = MainController.Instance;
            controller.DeviceConnectionChanged += Controller_DeviceConnectionChanged;
            // Each update kind maps its progress to the status bar and its end to ShowFinished,
            // which also passes a failure into a running update package.
            controller.FirmwareUpdateProgressChanged += (s, e) => SetStatusInfo("Updating firmware...", e.ProgressValue);
            controller.FirmwareUpdateFinished += (s, e) => ShowFinished("Firmware update", e);
            controller.ConfigUpdateProgressChanged += (s, e) => SetStatusInfo("Updating configuration...", e.ProgressValue);
            controller.ConfigUpdateFinished += (s, e) => ShowFinished("Configuration update", e);
            controller.BootloaderUpdateProgressChanged += (s, e) => SetStatusInfo("Updating bootloader...", e.ProgressValue);
            controller.BootloaderUpdateFinished += (s, e) => ShowFinished("Bootloader update", e);
            controller.LicenseSetProgressChanged += (s, e) => SetStatusInfo("Setting license...", e.ProgressValue);
            controller.LicenseSetFinished += (s, e) => ShowFinished("Setting the license", e);
            controller.RfidConfigUpdateProgressChanged += (s, e) => SetStatusInfo("Updating RFID configuration...", e.ProgressValue);
            controller.RfidConfigUpdateFinished += (s, e) => ShowFinished("RFID configuration update", e);
            // At the end of a package the bar goes back to 0, and the shown device data and menu
            // states are refreshed.
            controller.UpdatePackageFinished += (s, e) =>
            {
                SetStatusInfo(e.Successful ? "Device update package finished" : "Device update package failed: " + e.StatusText, 0);
                UpdateGui();
            };
        }

        /// <summary>
        /// The shown VID of the connected device, as "0x" and four hex digits.
        /// </summary>
        public string CurrentVid { get; private set; } = "";

        /// <summary>
        /// The shown PID of the connected device, as "0x" and four hex digits.
        /// </summary>
        public string CurrentPid { get; private set; } = "";

        /// <summary>
        /// The shown firmware version, "major.minor".
        /// </summary>
        public string CurrentFirmware { get; private set; } = "";

        /// <summary>
        /// The shown firmware version in hex, "major.minor".
        /// </summary>
        public string CurrentFirmwareHex { get; private set; } = "";

        /// <summary>
        /// The setter only stores the flag; it takes effect at the next SetVisibleCore call, so a
        /// window that is already shown stays shown.
        /// </summary>
        public bool VisibleEx
        {
            get { return _visibleEx; }
            set { _visibleEx = value; }
        }

        /// <summary>
        /// Changes only the text; the progress bar keeps its style and value.
        /// </summary>
        public void SetStatusInfo(string text)
        {
            this.UIThread(() => tsslStatus.Text = text);
        }

        /// <summary>
        /// Shows the text and the progress in percent; -1 shows that the program is busy.
        /// </summary>
        public void SetStatusInfo(string text, int progress)
        {
            this.UIThread(() =>
            {
                tsslStatus.Text = text;
                // A negative value shows the marquee and sets the value to 0; other values are
                // clamped to 0..100, so 150 gives 100.
                tspbProgress.Style = progress < 0 ? ProgressBarStyle.Marquee : ProgressBarStyle.Continuous;
                tspbProgress.Value = Math.Max(0, Math.Min(100, progress));
            });
        }

        /// <summary>
        /// Shows the data of the connected device, or none when no device is connected.
        /// </summary>
        public void UpdateGui()
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
            }
            this.UIThread(() =>
            {
                CalrefenDevice device = MainController.Instance.Device;
                // A device object that is no longer connected, e.g. after Reboot, counts as none.
                bool connected = device != null && device.Connected;

                lvDeviceInfo.Items.Clear();
                // All shown values are reset first, so after a disconnect the properties read
                // empty.
                CurrentVid = CurrentPid = CurrentFirmware = CurrentFirmwareHex = "";
                if (connected)
                {
                    CurrentVid = "0x" + device.Vid.ToString("X4");
                    CurrentPid = "0x" + device.Pid.ToString("X4");
                    // A major of "7" and a minor of "2A" give "7.2A".
                    CurrentFirmware = device.FirmwareMajor + "." + device.FirmwareMinor;
                    CurrentFirmwareHex = device.FirmwareMajorHex + "." + device.FirmwareMinorHex;

                    AddDeviceInfo("Device type", device.DeviceType.ToString());
                    AddDeviceInfo("VID", CurrentVid);
                    AddDeviceInfo("PID", CurrentPid);
                    AddDeviceInfo("Serial number", device.SerialNo);
                    AddDeviceInfo("Production id", device.ProdId);
                    AddDeviceInfo("PCB revision", device.PcbRev);
                    AddDeviceInfo("Firmware", CurrentFirmware);
                    AddDeviceInfo("Firmware compile date", device.FirmwareCompileDateTime);
                    AddDeviceInfo("API", device.Api + " " + device.ApiMajor + "." + device.ApiMinor + " (" + device.ApiCompileDateTime + ")");
                    AddDeviceInfo("Barcode engine", device.BarcodeFirmwareEngine);
                    AddDeviceInfo("Barcode engine firmware", device.BarcodeFirmwareVersion);
                }
                tsmiConnection.Text = connected ? "Disconnect" : "Connect";
                tsmiDevice.Enabled = connected;
                // Each rule tests connected first, so a null device is never dereferenced; the
                // firmware item is enabled for either the file update or the stream update.
                tsmiFirmware.Enabled = connected && (device.SupportsFirmware || device.SupportsFirmwareStreamUpdate);
                tsmiConfigUpdate.Enabled = connected && device.SupportsConfigSet;
                tsmiConfigSave.Enabled = connected && device.SupportsConfigGet;
                tsmiBootloader.Enabled = connected && device.SupportsBootloader;
                tsmiBarcodeFirmware.Enabled = connected && device.SupportsBarcodeFirmwareUpdate;
                tsmiFont.Enabled = connected && device.SupportsFont;
                tsmiImageStore.Enabled = tsmiImageClear.Enabled = tsmiImageUse.Enabled = connected && device.SupportsDisplay;
                tsmiLicenseSet.Enabled = tsmiLicenseShow.Enabled = connected && device.SupportsLicense;
                tsmiRfidConfig.Enabled = connected && device.HasRfidReader;
                tsmiBuzzerGet.Enabled = tsmiBuzzerSet.Enabled = connected && device.SupportsBuzzer;
                tsmiClockGet.Enabled = tsmiClockSet.Enabled = connected && device.SupportsClock;
                tsmiScrMaintenanceOn.Enabled = tsmiScrMaintenanceOff.Enabled = connected && device.SupportsScrMaintenance;
                tsmiReboot.Enabled = connected && device.SupportsReboot;
            });
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Starts a firmware update from the file, as a stream where the device supports it.
        /// </summary>
        internal void UpdateFirmware(string file)
        {
            // The choice follows SupportsFirmwareStreamUpdate, so a device supporting both kinds
            // gets the stream, which is handed over still open.
            RunOperation("Firmware update", () => Device.SupportsFirmwareStreamUpdate
                ? Controller.SetFirmwareStream(new FileStream(file, FileMode.Open, FileAccess.Read))
                : Controller.SetFirmware(file));
        }

        /// <summary>
        /// The end arrives by ConfigUpdateFinished; a false start result is shown as failed at
        /// once.
        /// </summary>
        internal void UpdateConfig(string file)
        {
            RunOperation("Configuration update", () => Controller.SetConfig(file));
        }

        /// <summary>
        /// Saves the device's configuration to the file.
        /// </summary>
        internal void SaveConfig(string file)
        {
            RunOperation("Saving the configuration", () =>
            {
                // GetConfig gives null e.g. after a reboot; then no file is written and Done
                // reports failure.
                byte[] config = Device.GetConfig();
                if (config != null)
                {
                    File.WriteAllBytes(file, config);
                }
                return Done(config != null, "Configuration saved to " + file);
            });
        }

        /// <summary>
        /// The whole file is read into memory and sent as bytes; a missing file throws, and
        /// RunOperation shows that as a failure.
        /// </summary>
        internal void UpdateBootloader(string file)
        {
            RunOperation("Bootloader update", () => Controller.SetBootloader(File.ReadAllBytes(file)));
        }

        /// <summary>
        /// The end arrives by FirmwareUpdateFinished, the same event as the main firmware update.
        /// </summary>
        internal void UpdateBarcodeFirmware(string file)
        {
            RunOperation("Barcode engine firmware update", () => Controller.SetBarcodeFirmware(file));
        }

        /// <summary>
        /// The font result is known at once, so Done shows it directly.
        /// </summary>
        internal void SetFont(string file)
        {
            RunOperation("Setting the display font", () => Done(Controller.SetFont(file), "Display font set"));
        }

        /// <summary>
        /// Stores the image at the chosen page and position.
        /// </summary>
        internal void StoreDisplayImage(string file)
        {
            // Page and position are read from the two up-downs when the operation runs.
            RunOperation("Storing the display image", () => Done(Controller.StoreDisplayImage(file, Page, Pos),
                                                                 "Display image stored at page " + Page + ", position " + Pos));
        }

        /// <summary>
        /// ClearDisplayImage returns nothing, so success is reported unless it throws.
        /// </summary>
        internal void ClearDisplayImage()
        {
            RunOperation("Clearing the display image", () =>
            {
                Device.ClearDisplayImage(Page, Pos);
                return Done(true, "Display image cleared at page " + Page + ", position " + Pos);
            });
        }

        /// <summary>
        /// Showing a cleared address changes nothing on the device, yet it is still reported as
        /// shown.
        /// </summary>
        internal void UseDisplayImage()
        {
            RunOperation("Showing the display image", () =>
            {
                Device.UseDisplayImage(Page, Pos);
                return Done(true, "Display image of page " + Page + ", position " + Pos + " shown");
            });
        }

        /// <summary>
        /// Sends the license file's text to the device.
        /// </summary>
        internal void SetLicense(string file)
        {
            // Only the start is checked here; the device's verdict, such as a serial number
            // mismatch, arrives later by LicenseSetFinished.
            RunOperation("Setting the license", () => Controller.SetLicense(File.ReadAllText(file)));
        }

        /// <summary>
        /// Shows the licenses stored in the device.
        /// </summary>
        internal void ShowLicenses()
        {
            RunOperation("Showing the licenses", () =>
            {
                // The dialog gets the GUIDs listed at this moment and is modal, so the operation
                // ends when it closes.
                using (LicenseWindow licenseWindow = new LicenseWindow(Controller.GetLicenseGuids()))
                {
                    licenseWindow.ShowDialog(this);
                }
                return true;
            });
        }

        /// <summary>
        /// Sends the RFID configuration of the XML file to the device's RFID reader.
        /// </summary>
        internal void UpdateRfidConfig(string file)
        {
            // The end arrives by RfidConfigUpdateFinished.
            RunOperation("RFID configuration update", () => Controller.SetRfidConfig(file));
        }

        /// <summary>
        /// Reads the buzzer volume into the volume choice.
        /// </summary>
        internal void ReadBuzzerVolume()
        {
            RunOperation("Reading the buzzer volume", () =>
            {
                // A result of BuzzerVolume.None is reported as a failure.
                BuzzerVolume volume = Device.GetBuzzerVolume();
                cbBuzzerVolume.SelectedItem = volume;
                return Done(volume != BuzzerVolume.None, "Buzzer volume: " + volume);
            });
        }

        /// <summary>
        /// Sends the volume selected in the box; the box starts at Medium, its third item.
        /// </summary>
        internal void SetBuzzerVolume()
        {
            RunOperation("Setting the buzzer volume", () =>
            {
                Device.SetBuzzerVolume((BuzzerVolume)cbBuzzerVolume.SelectedItem);
                return Done(true, "Buzzer volume set to " + cbBuzzerVolume.SelectedItem);
            });
        }

        /// <summary>
        /// Counts as done unless reading the clock throws.
        /// </summary>
        internal void ReadDeviceClock()
        {
            RunOperation("Reading the device clock", () => Done(true, "Device clock: " + Device.GetDeviceClock()));
        }

        /// <summary>
        /// Sets the device clock to the PC's time.
        /// </summary>
        internal void SetDeviceClock()
        {
            RunOperation("Setting the device clock", () =>
            {
                // The time is taken once, so the status text shows exactly the value sent.
                DateTime now = DateTime.Now;
                Device.SetDeviceClock(now);
                return Done(true, "Device clock set to " + now);
            });
        }

        /// <summary>
        /// Switches the smart card reader to maintenance mode, or back.
        /// </summary>
        internal void SwitchScrMode(bool maintenance)
        {
            RunOperation("Switching the smart card reader mode", () =>
            {
                Device.SwitchScrMode(maintenance);
                return Done(true, "Smart card reader maintenance mode " + (maintenance ? "on" : "off"));
            });
        }

        /// <summary>
        /// A failed reboot keeps the connection; after a successful one the device object no longer
        /// answers, so the controller is disconnected.
        /// </summary>
        internal void Reboot()
        {
            RunOperation("Reboot", () =>
            {
                // The device restarts and is connected again by a Connection click.
                bool rebooted = Device.Reboot();
                if (rebooted)
                {
                    Controller.Disconnect();
                }
                return Done(rebooted, "Device rebooted");
            });
        }

        private static MainController Controller
        {
            get { return MainController.Instance; }
        }

        /// <summary>
        /// Device is null while nothing is connected; the operations use it only through items that
        /// UpdateGui enables for a connected device.
        /// </summary>
        private static CalrefenDevice Device
        {
            get { return MainController.Instance.Device; }
        }

        /// <summary>
        /// Cast from the up-down's decimal value; Minimum is left at 0 and Maximum is 255.
        /// </summary>
        private int Page
        {
            get { return (int)nudPage.Value; }
        }

        private int Pos
        {
            get { return (int)nudPos.Value; }
        }

        /// <summary>
        /// Shows the text when the operation is done.
        /// </summary>
        private bool Done(bool done, string text)
        {
            if (done)
            {
                SetStatusInfo(text, 100);
            }
            return done;
        }

        /// <summary>
        /// Runs an operation of the connected device; says so when it fails. The operations that
        /// run in the background report their end by the finish events.
        /// </summary>
        private void RunOperation(string operation, Func<bool> action)
        {
            try
            {
                // A false result means the operation could not run or could not start; background
                // updates that started return true, and their end arrives later by a finish event.
                if (!action())
                {
                    ShowFinished(operation, new UpdateFinishedEventArgs(false));
                }
            }
            catch (Exception ex)
            {
                // An exception, e.g. a missing file, is logged and shown with its message as a
                // failed finish.
                _log.Error(ex);
                ShowFinished(operation, new UpdateFinishedEventArgs(false, ex.Message));
            }
        }

        /// <summary>
        /// Lets the user choose a file with the extension and runs the operation with it.
        /// </summary>
        private void WithFile(string kind, string extension, Action<string> operation)
        {
            // With kind "RFID configuration" and extension "xml" the filter reads "RFID
            // configuration (*.xml)|*.xml|All files (*.*)|*.*"; the font passes "*", which gives
            // "*.*". Nothing runs on Cancel.
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Title = kind;
                dialog.Filter = kind + " (*." + extension + ")|*." + extension + "|All files (*.*)|*.*";
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    operation(dialog.FileName);
                }
            }
        }

        /// <summary>
        /// The dialog offers only the device's configuration extension and adds it when the chosen
        /// name has none.
        /// </summary>
        private void TsmiConfigSave_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Title = "Save configuration";
                dialog.DefaultExt = Device.ConfigurationFileExtension;
                dialog.Filter = "Configuration (*." + Device.ConfigurationFileExtension + ")|*." + Device.ConfigurationFileExtension;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    SaveConfig(dialog.FileName);
                }
            }
        }

        /// <summary>
        /// Keeps the window hidden while VisibleEx is false.
        /// </summary>
        protected override void SetVisibleCore(bool value)
        {
            // Every show request passes through here, so while VisibleEx is false neither Show nor
            // the message loop can make the window visible.
            base.SetVisibleCore(value && _visibleEx);
        }

        /// <summary>
        /// Each row holds the property in the first column and the value in the second.
        /// </summary>
        private void AddDeviceInfo(string property, string value)
        {
            lvDeviceInfo.Items.Add(new ListViewItem(new[] { property, value }));
        }

        /// <summary>
        /// Refreshes the window first. The status then tells a failed scan from a disconnect by
        /// _scanning, which the Connection click sets; the flag is cleared on every change.
        /// </summary>
        private void Controller_DeviceConnectionChanged(object sender, DeviceConnectionEventArgs e)
        {
            UpdateGui();
            if (e.Status)
            {
                SetStatusInfo("Connected to " + MainController.Instance.Device.DeviceType, 0);
            }
            else
            {
                SetStatusInfo(_scanning ? "No device found" : "Device disconnected", 0);
            }
            _scanning = false;
        }

        /// <summary>
        /// Shows the end of an operation; outside update packages also in a message box, while one
        /// runs a failure ends it.
        /// </summary>
        private void ShowFinished(string operation, UpdateFinishedEventArgs e)
        {
            // "Firmware update" with a failure and the status "timeout" gives "Firmware update
            // failed: timeout"; a success shows 100%, while a failure resets the bar to 0.
            string text = operation + (e.Successful ? " finished" : " failed") + (string.IsNullOrEmpty(e.StatusText) ? "" : ": " + e.StatusText);
            SetStatusInfo(text, e.Successful ? 100 : 0);
            // During an update package no message box appears, so the package runs without clicks.
            if (!MainController.Instance.DeviceUpdatePackageHandlingProgress)
            {
                MainController.Instance.GuiMessage(text, operation, MessageBoxButtons.OK,
                                                   e.Successful ? MessageBoxIcon.Information : MessageBoxIcon.Error);
            }
            else if (!e.Successful)
            {
                // The package run ends through its Error step.
                MainController.Instance.AsyncDupHandlingErrorMessage = text;
            }
        }

        /// <summary>
        /// Connects the first device found, or disconnects the connected one.
        /// </summary>
        private void TsmiConnection_Click(object sender, EventArgs e)
        {
            // A device object that lost its connection counts as none, so a click scans again
            // instead of disconnecting.
            MainController controller = MainController.Instance;
            if (controller.Device == null || !controller.Device.Connected)
            {
                // _scanning is set before the scan, whose result arrives by
                // DeviceConnectionChanged.
                _scanning = true;
                SetStatusInfo("Searching for devices...", -1);
                controller.ScanAndConnect();
            }
            else
            {
                controller.Disconnect();
            }
        }

        /// <summary>
        /// Items start disabled until UpdateGui enables them. The click lambdas read Device when
        /// clicked, so the file extensions follow the connected device.
        /// </summary>
        private static ToolStripMenuItem NewMenuItem(string name, string text, EventHandler click)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(text, null, click);
            item.Name = name;
            item.Enabled = false;
            return item;
        }

        /// <summary>
        /// Creates and lays out the controls of the window.
        /// </summary>
        private void InitializeComponent()
        {
            this.msMain = new MenuStrip();
            this.tsmiConnection = new ToolStripMenuItem();
            this.tsmiFirmware = NewMenuItem("tsmiFirmware", "Update firmware...", (s, e) => WithFile("Firmware", Device.FirmwareFileExtension, UpdateFirmware));
            this.tsmiConfigUpdate = NewMenuItem("tsmiConfigUpdate", "Update configuration...", (s, e) => WithFile("Configuration", Device.ConfigurationFileExtension, UpdateConfig));
            this.tsmiConfigSave = NewMenuItem("tsmiConfigSave", "Save configuration...", TsmiConfigSave_Click);
            this.tsmiBootloader = NewMenuItem("tsmiBootloader", "Update bootloader...", (s, e) => WithFile("Bootloader", Device.FirmwareFileExtension, UpdateBootloader));
            this.tsmiBarcodeFirmware = NewMenuItem("tsmiBarcodeFirmware", "Update barcode engine firmware...", (s, e) => WithFile("Barcode engine firmware", Device.BarcodeFirmwareFileExtension, UpdateBarcodeFirmware));
            this.tsmiFont = NewMenuItem("tsmiFont", "Set display font...", (s, e) => WithFile("Display font", "*", SetFont));
            this.tsmiImageStore = NewMenuItem("tsmiImageStore", "Store display image...", (s, e) => WithFile("Display image", "bmp", StoreDisplayImage));
            this.tsmiImageClear = NewMenuItem("tsmiImageClear", "Clear display image", (s, e) => ClearDisplayImage());
            this.tsmiImageUse = NewMenuItem("tsmiImageUse", "Show display image", (s, e) => UseDisplayImage());
            this.tsmiLicenseSet = NewMenuItem("tsmiLicenseSet", "Set license...", (s, e) => WithFile("License", Device.LicenseFileExtension, SetLicense));
            this.tsmiLicenseShow = NewMenuItem("tsmiLicenseShow", "Show licenses", (s, e) => ShowLicenses());
            this.tsmiRfidConfig = NewMenuItem("tsmiRfidConfig", "Update RFID configuration...", (s, e) => WithFile("RFID configuration", "xml", UpdateRfidConfig));
            this.tsmiBuzzerGet = NewMenuItem("tsmiBuzzerGet", "Read buzzer volume", (s, e) => ReadBuzzerVolume());
            this.tsmiBuzzerSet = NewMenuItem("tsmiBuzzerSet", "Set buzzer volume", (s, e) => SetBuzzerVolume());
            this.tsmiClockGet = NewMenuItem("tsmiClockGet", "Read device clock", (s, e) => ReadDeviceClock());
            this.tsmiClockSet = NewMenuItem("tsmiClockSet", "Set device clock to PC time", (s, e) => SetDeviceClock());
            this.tsmiScrMaintenanceOn = NewMenuItem("tsmiScrMaintenanceOn", "Smart card reader maintenance mode on", (s, e) => SwitchScrMode(true));
            this.tsmiScrMaintenanceOff = NewMenuItem("tsmiScrMaintenanceOff", "Smart card reader maintenance mode off", (s, e) => SwitchScrMode(false));
            this.tsmiReboot = NewMenuItem("tsmiReboot", "Reboot", (s, e) => Reboot());
            this.tsmiDevice = new ToolStripMenuItem();
            this.pnlSettings = new FlowLayoutPanel();
            this.nudPage = new NumericUpDown();
            this.nudPos = new NumericUpDown();
            this.cbBuzzerVolume = new ComboBox();
            this.lvDeviceInfo = new ListView();
            this.chProperty = new ColumnHeader();
            this.chValue = new ColumnHeader();
            this.ssMain = new StatusStrip();
            this.tsslStatus = new ToolStripStatusLabel();
            this.tspbProgress = new ToolStripProgressBar();
            this.msMain.SuspendLayout();
            this.ssMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // msMain
            // 
            this.msMain.Items.AddRange(new ToolStripItem[] { this.tsmiConnection, this.tsmiDevice });
            this.msMain.Location = new Point(0, 0);
            this.msMain.Name = "msMain";
            this.msMain.Size = new Size(640, 24);
            this.msMain.TabIndex = 0;
            // 
            // tsmiConnection
            // 
            this.tsmiConnection.Name = "tsmiConnection";
            this.tsmiConnection.Size = new Size(64, 20);
            this.tsmiConnection.Text = "Connect";
            this.tsmiConnection.Click += new EventHandler(this.TsmiConnection_Click);
            // 
            // tsmiDevice
            // 
            this.tsmiDevice.DropDownItems.AddRange(new ToolStripItem[] {
                this.tsmiFirmware, this.tsmiConfigUpdate, this.tsmiConfigSave, this.tsmiBootloader, this.tsmiBarcodeFirmware,
                new ToolStripSeparator(), this.tsmiFont, this.tsmiImageStore, this.tsmiImageClear, this.tsmiImageUse,
                new ToolStripSeparator(), this.tsmiLicenseSet, this.tsmiLicenseShow, this.tsmiRfidConfig,
                new ToolStripSeparator(), this.tsmiBuzzerGet, this.tsmiBuzzerSet, this.tsmiClockGet, this.tsmiClockSet,
                this.tsmiScrMaintenanceOn, this.tsmiScrMaintenanceOff, this.tsmiReboot });
            this.tsmiDevice.Enabled = false;
            this.tsmiDevice.Name = "tsmiDevice";
            this.tsmiDevice.Text = "Device";
            // 
            // pnlSettings: the display page and position and the buzzer volume of the operations
            // 
            this.nudPage.Maximum = 255;
            this.nudPage.Name = "nudPage";
            this.nudPage.Width = 50;
            this.nudPos.Maximum = 255;
            this.nudPos.Name = "nudPos";
            this.nudPos.Width = 50;
            this.cbBuzzerVolume.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbBuzzerVolume.Items.AddRange(new object[] { BuzzerVolume.Off, BuzzerVolume.Low, BuzzerVolume.Medium, BuzzerVolume.High });
            this.cbBuzzerVolume.Name = "cbBuzzerVolume";
            this.cbBuzzerVolume.SelectedIndex = 2;
            this.pnlSettings.AutoSize = true;
            this.pnlSettings.Controls.AddRange(new Control[] {
                new Label { Text = "Display page", AutoSize = true, Margin = new Padding(3, 6, 3, 3) }, this.nudPage,
                new Label { Text = "Position", AutoSize = true, Margin = new Padding(3, 6, 3, 3) }, this.nudPos,
                new Label { Text = "Buzzer volume", AutoSize = true, Margin = new Padding(3, 6, 3, 3) }, this.cbBuzzerVolume });
            this.pnlSettings.Dock = DockStyle.Top;
            this.pnlSettings.Name = "pnlSettings";
            // 
            // lvDeviceInfo
            // 
            this.lvDeviceInfo.Columns.AddRange(new ColumnHeader[] { this.chProperty, this.chValue });
            this.lvDeviceInfo.Dock = DockStyle.Fill;
            this.lvDeviceInfo.FullRowSelect = true;
            this.lvDeviceInfo.Name = "lvDeviceInfo";
            this.lvDeviceInfo.TabIndex = 1;
            this.lvDeviceInfo.View = View.Details;
            // 
            // chProperty
            // 
            this.chProperty.Text = "Property";
            this.chProperty.Width = 200;
            // 
            // chValue
            // 
            this.chValue.Text = "Value";
            this.chValue.Width = 420;
            // 
            // ssMain
            // 
            this.ssMain.Items.AddRange(new ToolStripItem[] { this.tsslStatus, this.tspbProgress });
            this.ssMain.Name = "ssMain";
            this.ssMain.TabIndex = 2;
            // 
            // tsslStatus
            // 
            this.tsslStatus.Name = "tsslStatus";
            this.tsslStatus.Spring = true;
            this.tsslStatus.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // tspbProgress
            // 
            this.tspbProgress.Name = "tspbProgress";
            this.tspbProgress.Size = new Size(150, 16);
            // 
            // Main
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackgroundImage = global::DeviceUpdater.Properties.Resources.Farbverlauf_Blau;
            this.ClientSize = new Size(640, 400);
            this.Controls.Add(this.lvDeviceInfo);
            this.Controls.Add(this.pnlSettings);
            this.Controls.Add(this.ssMain);
            this.Controls.Add(this.msMain);
            this.MainMenuStrip = this.msMain;
            this.Name = "Main";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "DeviceUpdater";
            this.msMain.ResumeLayout(false);
            this.msMain.PerformLayout();
            this.ssMain.ResumeLayout(false);
            this.ssMain.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
