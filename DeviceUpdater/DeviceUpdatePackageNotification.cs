/*
 * A fixed modal dialog that shows the notes read-only and returns OK or Cancel as its result.
 */
using System.Drawing;
using System.Windows.Forms;

namespace DeviceUpdater
{
    /// <summary>
    /// Shows the notes of an update package (UpdatePackageInfo.txt); OK runs the package, Cancel
    /// ends without updating.
    /// </summary>
    public class DeviceUpdatePackageNotification : Form
    {
        private TextBox tbNotes;
        private Button btnOk;
        private Button btnCancel;

        public DeviceUpdatePackageNotification(string text)
        {
            InitializeComponent();
            // Line ends become "\r\n" without doubled "\r": "a\nb\r\nc" turns into "a\nb\nc" and
            // then into "a\r\nb\r\nc".
            tbNotes.Text = text.Replace("\r\n", "\n").Replace("\n", "\r\n");
        }

        /// <summary>
        /// Creates and lays out the controls of the dialog.
        /// </summary>
        private void InitializeComponent()
        {
            this.tbNotes = new TextBox();
            this.btnOk = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            // 
            // tbNotes
            // 
            this.tbNotes.Location = new Point(12, 12);
            this.tbNotes.Multiline = true;
            this.tbNotes.Name = "tbNotes";
            this.tbNotes.ReadOnly = true;
            this.tbNotes.ScrollBars = ScrollBars.Both;
            this.tbNotes.Size = new Size(456, 300);
            this.tbNotes.TabIndex = 0;
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = DialogResult.OK;
            this.btnOk.Location = new Point(312, 324);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 23);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "OK";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(393, 324);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            // 
            // DeviceUpdatePackageNotification
            // 
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(480, 359);
            this.Controls.Add(this.tbNotes);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DeviceUpdatePackageNotification";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Device update package";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
