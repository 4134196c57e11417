using DeviceUpdater.Controller;
using DeviceUpdater.License;
using Newtonsoft.Json;
using log4net;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using DeviceUpdater.Utils;
using Calrefen.TORMEREX.Utils.Utils;

namespace DeviceUpdater {
    /// <summary>
    /// A dialog for showing licenses stored in the device.
    /// </summary>
    public class LicenseWindow : Form {
        private static readonly ILog _log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// List box row n is mapped to _guids[n], so the names must be listed in the same order as
        /// this array.
        /// </summary>
        private Guid[] _guids;

        private IContainer components;
        private ListBox lstBxLicenses;
        private TextBox tbLicense;
        private Label lbLicenses;

        /// <summary>All license data</summary>
        private Dictionary<string, string> _licenses = new Dictionary<string, string>();
        /// <summary>All parsed licenses</summary>
        public Dictionary<string, string> Licenses {
            get { return _licenses; }
            set { _licenses = value; }
        }

        /// <summary>Names of all parsed licenses</summary>
        public List<string> LicenseNames {
            // Each read deserializes every stored license to take its ArticleName. A license text
            // that is not valid JSON throws.
            get {
                List<string> licenseNames = new List<string>();

                List<string> keys = new List<string>(Licenses.Keys);
                foreach(string key in keys) {
                    string licenseObject = Licenses[key];
                    string licenseName = JsonConvert.DeserializeObject<License.License>(licenseObject).ArticleName;
                    licenseNames.Add(licenseName);
                }

                return licenseNames;
            }
        }

        /// <summary>
        /// Creates a new instance of LicenseWindow class.
        /// </summary>
        public LicenseWindow() {
            // This constructor leaves _guids null and binds no data, so the list stays empty.
            if(_log.IsDebugEnabled) {
                _log.Debug(LogUtils.GetEnterLog(MethodInfo.GetCurrentMethod()));
            }

            try {
                InitializeComponent();
            }
            catch(Exception ex) {
                _log.Error(ex);
            }

            if(_log.IsDebugEnabled) {
                _log.Debug(LogUtils.GetLeaveLog(MethodInfo.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Creates a new instance of LicenseWindow class.
        /// </summary>
        public LicenseWindow(Guid[] guids) {
            if(_log.IsDebugEnabled) {
                _log.Debug(LogUtils.GetEnterLog(MethodInfo.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("guids", guids));
            }

            try {
                InitializeComponent();

                //Get the license texts from the device
                _guids = guids;
                foreach(Guid guid in _guids) {
                    string license = MainController.Instance.Device.ShowLicense(guid);
                    // Entries are keyed by the GUID string, so a duplicate GUID is listed once. Bare
                    // "\n" is replaced because a multiline TextBox breaks lines only on
                    // Environment.NewLine.
                    Licenses[guid.ToString()] = license.Replace("\n", Environment.NewLine);
                }
                // Binding happens only after every license is loaded; binding selects the first
                // row, which fills the text box with its license.
                lstBxLicenses.DataSource = LicenseNames;
            }
            catch(Exception ex) {
                _log.Error(ex);
            }

            if(_log.IsDebugEnabled) {
                _log.Debug(LogUtils.GetLeaveLog(MethodInfo.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Handles the SelectedIndexChanged event of the LstBxLicenses control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void LstBxLicenses_SelectedIndexChanged(object sender, EventArgs e) {
            if(_log.IsDebugEnabled) {
                _log.Debug(LogUtils.GetEnterLog(MethodInfo.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("sender", sender));
                _log.Debug(LogUtils.GetParamLog("e", e));
            }

            try {
                // SelectedIndex is -1 when nothing is selected, in which case the lookup throws,
                // is logged, and the shown text stays unchanged.
                int index = ((ListBox)sender).SelectedIndex;
                string guid = _guids[index].ToString();
                string license = Licenses[guid];

                tbLicense.Text = license;
            }
            catch(Exception ex) {
                _log.Error(ex);
            }

            if(_log.IsDebugEnabled) {
                _log.Debug(LogUtils.GetLeaveLog(MethodInfo.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Format the line-string from RetrieveBulkLicense to make the license data more readable
        /// </summary>
        private static string FormatJson(string json) {
            // parse json
            dynamic obj = JsonConvert.DeserializeObject(json);
            // reformat with indents
            return JsonConvert.SerializeObject(obj, Formatting.Indented);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if(disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and lays out the controls of the dialog.
        /// </summary>
        private void InitializeComponent() {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(LicenseWindow));
            this.lstBxLicenses = new ListBox();
            this.tbLicense = new TextBox();
            this.lbLicenses = new Label();
            this.SuspendLayout();
            // 
            // lstBxLicenses
            // 
            this.lstBxLicenses.FormattingEnabled = true;
            this.lstBxLicenses.Location = new Point(15, 34);
            this.lstBxLicenses.Name = "lstBxLicenses";
            this.lstBxLicenses.ScrollAlwaysVisible = true;
            this.lstBxLicenses.Size = new Size(145, 433);
            this.lstBxLicenses.TabIndex = 0;
            this.lstBxLicenses.SelectedIndexChanged += new EventHandler(this.LstBxLicenses_SelectedIndexChanged);
            // 
            // tbLicense
            // 
            this.tbLicense.Location = new Point(179, 34);
            this.tbLicense.Multiline = true;
            this.tbLicense.Name = "tbLicense";
            this.tbLicense.ReadOnly = true;
            this.tbLicense.ScrollBars = ScrollBars.Both;
            this.tbLicense.Size = new Size(449, 433);
            this.tbLicense.TabIndex = 2;
            // 
            // lbLicenses
            // 
            this.lbLicenses.AutoSize = true;
            this.lbLicenses.BackColor = Color.Transparent;
            this.lbLicenses.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lbLicenses.Location = new Point(12, 9);
            this.lbLicenses.Name = "lbLicenses";
            this.lbLicenses.Size = new Size(70, 16);
            this.lbLicenses.TabIndex = 3;
            this.lbLicenses.Text = "Licenses";
            // 
            // LicenseWindow
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackgroundImage = global::DeviceUpdater.Properties.Resources.Farbverlauf_Blau;
            this.ClientSize = new Size(640, 479);
            this.Controls.Add(this.lbLicenses);
            this.Controls.Add(this.tbLicense);
            this.Controls.Add(this.lstBxLicenses);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LicenseWindow";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Licenses";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
