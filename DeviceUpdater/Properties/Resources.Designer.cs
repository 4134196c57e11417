namespace DeviceUpdater.Properties
{
    /// <summary>
    /// Strongly typed access to the resources of Properties\Resources.resx.
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("DeviceUpdater.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// The background image of the windows.
        /// </summary>
        internal static global::System.Drawing.Bitmap Farbverlauf_Blau
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Farbverlauf_Blau"); }
        }

        /// <summary>
        /// The RFID reader table: CRLF-separated lines "VID_PID;start of the PC/SC reader name".
        /// </summary>
        internal static string RfidConfig
        {
            get { return ResourceManager.GetString("RfidConfig"); }
        }
    }
}
