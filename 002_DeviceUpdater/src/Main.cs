using System;
using System.Drawing;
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
        private static readonly ILog _log = LogManager.GetLogger(typeof(Main));

        /// <summary>
        /// False in Silent mode: the window then stays hidden, also when the message loop shows it.
        /// </summary>
        private bool _visibleEx = true;

        /// <summary>
        /// True from a Connection click until its scan has ended.
        /// </summary>
        private bool _scanning;

        internal ToolStripMenuItem tsmiConnection;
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

        public bool VisibleEx
        {
            get { return _visibleEx; }
            set { _visibleEx = value; }
        }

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
                bool connected = device != null && device.Connected;

                lvDeviceInfo.Items.Clear();
                CurrentVid = CurrentPid = CurrentFirmware = CurrentFirmwareHex = "";
                if (connected)
                {
                    CurrentVid = "0x" + device.Vid.ToString("X4");
                    CurrentPid = "0x" + device.Pid.ToString("X4");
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
            });
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Keeps the window hidden while VisibleEx is false.
        /// </summary>
        protected override void SetVisibleCore(bool value)
        {
            base.SetVisibleCore(value && _visibleEx);
        }

        private void AddDeviceInfo(string property, string value)
        {
            lvDeviceInfo.Items.Add(new ListViewItem(new[] { property, value }));
        }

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
        /// Shows the end of an operation; outside update packages also in a message box.
        /// </summary>
        private void ShowFinished(string operation, UpdateFinishedEventArgs e)
        {
            string text = operation + (e.Successful ? " finished" : " failed");
            SetStatusInfo(text, e.Successful ? 100 : 0);
            if (!MainController.Instance.DeviceUpdatePackageHandlingProgress)
            {
                MainController.Instance.GuiMessage(text, operation, MessageBoxButtons.OK,
                                                   e.Successful ? MessageBoxIcon.Information : MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Connects the first device found, or disconnects the connected one.
        /// </summary>
        private void TsmiConnection_Click(object sender, EventArgs e)
        {
            MainController controller = MainController.Instance;
            if (controller.Device == null || !controller.Device.Connected)
            {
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
        /// Creates and lays out the controls of the window.
        /// </summary>
        private void InitializeComponent()
        {
            this.msMain = new MenuStrip();
            this.tsmiConnection = new ToolStripMenuItem();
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
            this.msMain.Items.AddRange(new ToolStripItem[] { this.tsmiConnection });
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
