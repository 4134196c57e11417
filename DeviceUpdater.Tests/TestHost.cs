using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DeviceUpdater.Controller;
using DeviceUpdater.Model.Device;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DeviceUpdater.Tests
{
    /// <summary>
    /// Runs the program's window on its own UI thread, hidden and in Silent mode (no dialogs), and
    /// sets up the stand-in devices: STUB_DEVICES names them, STUB_STATE is a new folder per test.
    /// </summary>
    internal static class TestHost
    {
        private static Main _window;

        public static string StateDir { get; private set; }

        /// <summary>
        /// The window, created again after a run that ended the program (Application.Exit closes
        /// it); MainController uses it as MainForm.
        /// </summary>
        public static Main Window
        {
            get
            {
                if (_window == null || _window.IsDisposed)
                {
                    var created = new ManualResetEvent(false);
                    var ui = new Thread(() =>
                    {
                        _window = new Main { VisibleEx = false };
                        created.Set();
                        Application.Run(_window);
                    }) { IsBackground = true };
                    ui.SetApartmentState(ApartmentState.STA);
                    ui.Start();
                    created.WaitOne();
                }
                return _window;
            }
        }

        public static MainController Controller
        {
            get
            {
                MainController.MainForm = Window;
                MainController.Instance.ExecutionMode = ExecModes.Silent;
                return MainController.Instance;
            }
        }

        /// <summary>Attaches the given stand-in devices with nothing kept for them yet.</summary>
        public static void Attach(params string[] devices)
        {
            if (MainController.Instance.Device != null)
            {
                MainController.Instance.Disconnect();
            }
            StateDir = Path.Combine(Path.GetTempPath(), "deviceupdater-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(StateDir);
            Environment.SetEnvironmentVariable("STUB_STATE", StateDir);
            Environment.SetEnvironmentVariable("STUB_DEVICES", string.Join(";", devices));
        }

        /// <summary>The path of an item that a stand-in keeps for a device.</summary>
        public static string Kept(string device, string item)
        {
            foreach (char c in "\\/&:")
            {
                device = device.Replace(c, '_');
            }
            return Path.Combine(StateDir, device, item);
        }

        /// <summary>Sets up an item that a stand-in keeps for a device.</summary>
        public static void Keep(string device, string item, string text)
        {
            Keep(device, item, Encoding.UTF8.GetBytes(text));
        }

        public static void Keep(string device, string item, byte[] data)
        {
            string path = Kept(device, item);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, data);
        }

        /// <summary>Writes a file of the test's own into its folder and returns its path.</summary>
        public static string WriteFile(string name, string text)
        {
            string path = Path.Combine(StateDir, name);
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>Scans as a Connection click does and waits for the result.</summary>
        public static CalrefenDevice Connect(params CalrefenDeviceTypes[] excluded)
        {
            MainController controller = Controller;
            lock (DeviceUpdater.Utils.Sync.ScanAndConnectFinishMutex)
            {
                controller.ScanAndConnect(excluded);
                Monitor.Wait(DeviceUpdater.Utils.Sync.ScanAndConnectFinishMutex, 120000);
            }
            return controller.Device;
        }

        /// <summary>
        /// Starts DeviceUpdater.exe with the arguments as a user does, with the stand-ins set up here,
        /// and returns its exit code once it has ended by itself.
        /// </summary>
        public static int RunProgram(params string[] args)
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DeviceUpdater.exe");
            var start = new ProcessStartInfo("mono", string.Join(" ", new[] { exe }.Concat(args).Select(a => "\"" + a + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                WorkingDirectory = StateDir
            };
            using (Process program = Process.Start(start))
            {
                program.OutputDataReceived += (s, e) => { };
                program.BeginOutputReadLine();
                Assert.True(program.WaitForExit(240000), "the program did not end");
                return program.ExitCode;
            }
        }

        /// <summary>Runs start and waits until the finish event, subscribed by subscribe, arrives.</summary>
        public static UpdateFinishedEventArgs RunToFinish(Action<EventHandler<UpdateFinishedEventArgs>> subscribe, Action start)
        {
            UpdateFinishedEventArgs result = null;
            var finished = new ManualResetEvent(false);
            subscribe((s, e) => { result = e; finished.Set(); });
            start();
            Assert.True(finished.WaitOne(120000), "no finish event");
            return result;
        }
    }
}
