using System;
using System.Windows.Forms;

namespace DeviceUpdater.Utils
{
    /// <summary>
    /// Extensions for Windows Forms controls.
    /// </summary>
    internal static class ControlExtensions
    {
        /// <summary>
        /// Runs the code on the thread that owns the control, waiting for it to finish; nothing once
        /// the control is closed.
        /// </summary>
        public static void UIThread(this Control control, Action code)
        {
            if (control.IsDisposed)
            {
                return;
            }
            if (control.InvokeRequired)
            {
                control.Invoke(code);
            }
            else
            {
                code();
            }
        }
    }
}
