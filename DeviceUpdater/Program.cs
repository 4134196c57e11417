using System;
using System.IO;
using System.Windows.Forms;
using DeviceUpdater.Controller;
using log4net.Config;

namespace DeviceUpdater
{
    /// <summary>
    /// The start of DeviceUpdater.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// Starts the program: no argument opens the window, "package.dup" runs an update package,
        /// "/dump file" writes the inventory. The exit code is that of the package or dump run.
        /// </summary>
        [STAThread]
        private static int Main(string[] args)
        {
            XmlConfigurator.ConfigureAndWatch(new FileInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log4net.config")));
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            Main mainForm = new Main();
            MainController.Instance.Initialize(args);
            Application.Run(mainForm);
            MainController.Instance.Finalize();

            switch (MainController.CallMode)
            {
                case CallMode.Dup:
                    return (int)MainController.DupExitCode;
                case CallMode.Dump:
                    return (int)MainController.DumpExitCode;
                default:
                    return 0;
            }
        }
    }
}
