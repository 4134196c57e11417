/*
 * Drives a connected scanning device through manual operations, a device dump run and the scripted
 * run of a zipped device update package. One shared controller owns the current Device. The three
 * ScanAndConnect overloads start a BackgroundWorker that probes device types, keeps the first one
 * that connects and forwards its update events; the completion handler pulses
 * Sync.ScanAndConnectFinishMutex, so callers waiting on that lock can then read Device. Initialize
 * picks the mode from the start arguments: a .dup path runs ExecDup, "/dump" plus a file name runs
 * DumpDevices, and anything else clicks the form's connection menu item. A package run is a state
 * machine stepped by a one-second timer: ExecDupStep stops the timer, runs the step named in
 * _nextDupHandlingStep (Connect, Update, Reconnect, Finish or Error), and restarts the timer while
 * handling is in progress.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using Calrefen.TORMEREX;
using DeviceUpdater.License;
using DeviceUpdater.Model.Device;
using DeviceUpdater.Properties;
using DeviceUpdater.Utils;
using Calrefen.TORMEREX.Utils.Utils;
using Ionic.Zip;
using log4net;
using log4net.Appender;
using log4net.Repository;
using log4net.Repository.Hierarchy;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeviceUpdater.Controller
{
    /// <summary>
    /// The shared instance is reached through Instance. Most state belongs to the instance, but
    /// MainForm, CallMode and the two exit codes are static and so shared by every instance.
    /// </summary>
    internal class MainController
    {
        /// <summary>
        /// One logger for the class. Most methods write enter and leave lines only when debug
        /// logging is enabled, so the reflection call to MethodBase.GetCurrentMethod is skipped
        /// otherwise.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(MainController));

        /// <summary>
        /// Result of the last dump run. It starts as DumpError, so a process that never finishes a
        /// dump still reports failure; the dump thread moves it to DumpErrorFile or DumpSuccess.
        /// </summary>
        private static DumpReturnCodes _dumpExitCode = DumpReturnCodes.DumpError;

        /// <summary>
        /// Result of a package run. It starts as NO_DUP, ExecDup sets DUP_ERROR first, and package
        /// steps overwrite it as they run, so the value left at exit is the one set by the last
        /// step that wrote it.
        /// </summary>
        private static DupReturnCodes _dupExitCode = DupReturnCodes.NO_DUP;

        /// <summary>
        /// Start mode chosen by Initialize from the command line. It is static, like the exit
        /// codes, so every instance sees the same value.
        /// </summary>
        private static CallMode _callMode = CallMode.Normal;

        /// <summary>
        /// Backing field for Instance. GuiMessage reads ExecutionMode through this field rather
        /// than through this.
        /// </summary>
        private static MainController _mainController = null;

        private readonly System.Timers.Timer _reconnectTimer;

        /// <summary>
        /// Device type being updated by the current package run. DupConnect records it and
        /// DupReconnect scans for this type only; ExecDup resets it to Unknown when a run starts.
        /// </summary>
        private CalrefenDeviceTypes _currentDupDeviceType;

        /// <summary>
        /// A non-empty value makes the next ExecDupStep tick jump to the Error step with this text.
        /// ExecDup clears it at the start of a run, and ExecDupStep fills it with the message of
        /// any exception a step throws.
        /// </summary>
        private string _asyncDupHandlingErrorMessage = "";

        /// <summary>
        /// Worker of the most recent ScanAndConnect call. Each call replaces it, and the completion
        /// handler detaches and disposes the worker this field refers to.
        /// </summary>
        private BackgroundWorker _asyncWorker;

        /// <summary>
        /// Built by ExecDup from the package's defaults_config.xml. It supplies the execution mode,
        /// the ordered update steps for the connected device, the update log file and the texts
        /// shown when no device is found.
        /// </summary>
        private DeviceUpdatePackageHandler _deviceUpdatePackageHandler;

        /// <summary>
        /// One-second timer that drives the package state machine; ExecDup creates a new one for
        /// each run.
        /// </summary>
        private System.Timers.Timer _dupTimer;

        /// <summary>
        /// Index of the next entry in DeviceUpdateSteps. DupConnect resets it to 0 for each newly
        /// connected device, and DupUpdate increments it before running the step it points to.
        /// </summary>
        private int _dupUpdateIndex;

        /// <summary>
        /// Step the next timer tick runs. It starts at Connect, and each step method sets it to the
        /// step that follows, so the order of the state machine lives in these assignments.
        /// </summary>
        private DeviceUpdatePackageHandlingSteps _nextDupHandlingStep
             = DeviceUpdatePackageHandlingSteps.Connect;

        private ExecModes _execMode;

        /// <summary>
        /// Device types already handled in this run. DupConnect passes them as exclusions so a
        /// handled type is not picked again, and a non-empty list turns a failed search into Finish
        /// instead of Error.
        /// </summary>
        private List<CalrefenDeviceTypes> _processedDupDeviceTypes;

        /// <summary>
        /// True while a package run is active. ExecDupStep restarts the timer only while it is
        /// true; DupError and DupFinish clear it, which stops the timer and deletes the extracted
        /// package.
        /// </summary>
        private bool _deviceUpdatePackageHandlingProgress;

        /// <summary>
        /// Lookup filled by the constructor from the RfidConfig resource: the first ';' field of
        /// each line is the key and the second field is the value.
        /// </summary>
        internal Hashtable _rfidConfigTable = new Hashtable();

        /// <summary>
        /// This icon, the title and the message below describe the failure DupError reports. Each
        /// step that fails sets all three before switching to Error, so DupError shows the reason
        /// of the last failure.
        /// </summary>
        private MessageBoxIcon _dupHandlingErrorIcon = MessageBoxIcon.Hand;

        private string _dupHandlingErrorMessage = "";

        private string _dupHandlingErrorTitle = "";

        /// <summary>
        /// This and the other per-kind events are raised by the Device_ handlers, which pass on the
        /// connected device's own events with the original sender and arguments.
        /// </summary>
        public event EventHandler<UpdateFinishedEventArgs>
            BootloaderUpdateFinished;

        public event EventHandler<UpdateProgressChangedEventArgs>
            BootloaderUpdateProgressChanged;

        public event EventHandler<UpdateFinishedEventArgs>
            ConfigUpdateFinished;

        public event EventHandler<UpdateProgressChangedEventArgs>
            ConfigUpdateProgressChanged;

        /// <summary>
        /// Raised with true after a scan that leaves a connected Device, and with false after a
        /// scan that does not, after Disconnect clears the device, and after DupError or DupFinish
        /// drop the connection. Listeners may be called on a worker or timer thread.
        /// </summary>
        public event EventHandler<DeviceConnectionEventArgs>
            DeviceConnectionChanged;

        public event EventHandler<UpdateFinishedEventArgs>
            FirmwareUpdateFinished;

        public event EventHandler<UpdateProgressChangedEventArgs>
            FirmwareUpdateProgressChanged;

        public event EventHandler<UpdateFinishedEventArgs>
            LicenseSetFinished;

        public event EventHandler<UpdateProgressChangedEventArgs>
            LicenseSetProgressChanged;

        public event EventHandler<UpdateFinishedEventArgs>
            RfidConfigUpdateFinished;

        public event EventHandler<UpdateProgressChangedEventArgs>
            RfidConfigUpdateProgressChanged;

        /// <summary>
        /// Raised when a package run ends: with true from DupFinish and with false plus the error
        /// title from DupError, both only outside the Silent and Unattended modes, and with false
        /// from ExecDupStep whenever a step throws.
        /// </summary>
        public event EventHandler<UpdateFinishedEventArgs>
            UpdatePackageFinished;

        /// <summary>
        /// Setting the mode also logs the new value at Info level.
        /// </summary>
        public static CallMode CallMode
        {
            get
            {
                return _callMode;
            }
            set
            {
                _callMode = value;
                _log.Info("Call mode is " + _callMode);
            }
        }

        /// <summary>
        /// The private setter means only the dump thread inside this class changes this value.
        /// </summary>
        public static DumpReturnCodes DumpExitCode
        {
            get
            {
                return _dumpExitCode;
            }

            private set
            {
                _dumpExitCode = value;
            }
        }

        /// <summary>
        /// Package steps write _dupExitCode directly, so the private setter is not the only way
        /// this value changes.
        /// </summary>
        public static DupReturnCodes DupExitCode
        {
            get
            {
                return _dupExitCode;
            }

            private set
            {
                _dupExitCode = value;
            }
        }

        /// <summary>
        /// Creates the controller on first use, passing whatever MainForm holds at that moment; the
        /// constructor writes that same form back to MainForm. Later reads return the same object.
        /// </summary>
        public static MainController Instance
        {
            get
            {
                if (_mainController == null)
                {
                    _mainController = new MainController(MainForm);
                }
                return _mainController;
            }
        }

        /// <summary>
        /// Static, so every instance and every static method works with the same form.
        /// </summary>
        public static Main MainForm { get; set; }

        /// <summary>
        /// The public setter lets other code stop a package run: any non-empty text ends the run at
        /// the next tick through the Error step.
        /// </summary>
        public string AsyncDupHandlingErrorMessage
        {
            get
            {
                return _asyncDupHandlingErrorMessage;
            }

            set
            {
                _asyncDupHandlingErrorMessage = value;
            }
        }

        /// <summary>
        /// The connected device, or null. Only AsyncScanAndConnect assigns a device, and only after
        /// its Connect call returned true; Disconnect, Dispose, DupFinish and the dump loop can set
        /// it back to null.
        /// </summary>
        public CalrefenDevice
            Device { get; private set; }

        /// <summary>
        /// Read by ExecDupStep to decide whether to restart the timer; only ExecDup, DupError and
        /// DupFinish set it.
        /// </summary>
        public bool DeviceUpdatePackageHandlingProgress
        {
            get
            {
                return _deviceUpdatePackageHandlingProgress;
            }

            private set
            {
                _deviceUpdatePackageHandlingProgress = value;
            }
        }

        /// <summary>
        /// The setter makes the form invisible and hides it from the taskbar in Silent mode, and
        /// shows it in every other mode. With no form set, only the field changes.
        /// </summary>
        public ExecModes ExecutionMode
        {
            get
            {
                return _execMode;
            }

            set
            {
                _execMode = value;
                if (MainForm != null)
                {
                    MainForm.Visible = (_execMode != ExecModes.Silent);
                    MainForm.ShowInTaskbar = (_execMode != ExecModes.Silent);
                    MainForm.VisibleEx = (_execMode != ExecModes.Silent);
                }
            }
        }

        /// <summary>
        /// Sets up logging for the device APIs and, on Windows Vista and later (major version above
        /// 5), starts the TORMEREX library. The TORMEREX API version is split at the first dot, so "3.12"
        /// gives major "3" and minor "12". A version string with no dot would make IndexOf return
        /// -1, which makes Substring throw. The RFID table is then loaded from the embedded
        /// resource.
        /// </summary>
        public MainController(Main form)
        {
            // Each construction overwrites the static form, so the last controller built decides
            // which form all instances use.
            MainForm = form;

            // The log adapters are set up on every Windows version, before the version check
            // below.
            PageScanApiLogAdapter.Initialize();
            MPR8200DevApiLogAdapter.Initialize();
            MPR8200VComApiLogAdapter.Initialize();
            CalrefenScanApiLogAdapter.Initialize();

            if (Environment.OSVersion.Version.Major > 5)
            {
                // Library start, device filter and the static DDevApiDevice fields are set only on
                // this branch; on older systems those fields keep their defaults.
                TORMEREXLib.Initialize();
                // Sets a regular-expression filter on the TORMEREX device manager. It is set here,
                // before any scan can start, because scans are started only through instance
                // methods.
                TORMEREXDeviceManager.DeviceFilter = @"^(BGR|SR|ID1|PENTA)\";
                DDevApiDevice._apiName = "CalrefenDeviceApi";
                DDevApiDevice._apiVersionMajor
                     = TORMEREXLib.ApiVersion.Substring(0,
                                                             TORMEREXLib.ApiVersion.IndexOf("."));
                DDevApiDevice._apiVersionMinor
                     = TORMEREXLib.ApiVersion.Substring(TORMEREXLib.ApiVersion.IndexOf(".")
                                                             + 1);
                // Date and time of the library build are joined with one space.
                DDevApiDevice._apiCompileTimestamp = TORMEREXLib.ApiCompileDate + " "
                                                     + TORMEREXLib.ApiCompileTime;
            }
            else
            {
                _log.Warn("Cannot run DDevAPI on Windows XP or older!");
            }

            // Lines are split on CR LF only, with empty lines dropped. Each remaining line must
            // contain at least one ';', or reading tableEntry[1] throws; fields past the second
            // are ignored, and a repeated key makes Hashtable.Add throw, so the constructor fails.
            String[] rfidConfigTableSource = Resources.RfidConfig.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            String[] tableEntry;
            foreach (String tableLine in rfidConfigTableSource)
            {
                tableEntry = tableLine.Split(';');
                _rfidConfigTable.Add(tableEntry[0], tableEntry[1]);
            }
        }

        /// <summary>
        /// Windows API that reports the network path behind a mapped drive name such as "Z:". On
        /// entry, length holds the buffer size in characters; the call returns 0 on success.
        /// </summary>
        [DllImport("mpr.dll", EntryPoint = "WNetGetConnection", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int WNetGetConnection([MarshalAs(UnmanagedType.LPTStr)] string localName,
                                                                                 [MarshalAs(UnmanagedType.LPTStr)] StringBuilder remoteName, ref int length);

        /// <summary>
        /// Turns a path on a mapped network drive into its UNC form and returns any other path
        /// unchanged. Example: with Z: mapped to \\host\share, "Z:\pkg\a.dup" has root "Z:\" (3
        /// characters), leaves "pkg\a.dup", and becomes "\\host\share\pkg\a.dup".
        /// </summary>
        public static string GetUNCPath(string OriginalPath)
        {
            StringBuilder remoteName = new StringBuilder(512);
            int length = remoteName.Capacity;
            // Only paths of at least three characters with an ASCII letter and ':' in front are
            // looked up; relative paths and UNC paths fall through to the unchanged return.
            if (OriginalPath.Length > 2 && OriginalPath[1] == ':')
            {
                char driveLetter = OriginalPath[0];
                if ((driveLetter >= 'a' && driveLetter <= 'z') || (driveLetter >= 'A' && driveLetter <= 'Z'))
                {
                    // Only the drive part, for example "Z:", is passed; a local or unmapped drive
                    // gives a non-zero code and the path is returned as it was.
                    int returnCode = WNetGetConnection(OriginalPath.Substring(0, 2), remoteName, ref length);
                    _log.Debug("WNetGetConnection return code: " + returnCode);
                    if (returnCode == 0)
                    {
                        new DirectoryInfo(OriginalPath);
                        string relativePath = Path.GetFullPath(OriginalPath)
                                                  .Substring(Path.GetPathRoot(OriginalPath).Length);
                        // TrimEnd drops trailing whitespace from the returned network name before
                        // the remainder of the path is appended.
                        return Path.Combine(remoteName.ToString().TrimEnd(), relativePath);
                    }
                }
            }
            return OriginalPath;
        }

        /// <summary>
        /// Runs Disconnect on a new thread and returns at once. The update-finished handlers call
        /// this, so they return to the device's event code without waiting for the disconnect to
        /// complete.
        /// </summary>
        public void AsyncDisconnect()
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
            }
            try
            {
                Thread disconnectThread = new Thread(Disconnect)
                {
                    Name = "AsyncDisconnectThread"
                };
                disconnectThread.Start();
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Returns false only when the two version strings are exactly equal. If no version is
        /// given, the first line of the firmware file is used, and it must start with the
        /// 13-character tag ":FW-Version_ ". A file without that tag always counts as needing an
        /// update. The file is opened, and closed, even when a version is given.
        /// </summary>
        public bool CheckFwUpdateNeed(string InstalledFirmwareVersion,
                                                                string AvailableFirmwareVersion, string AvailableFirmwareFileName)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("installedFirmwareVersion", InstalledFirmwareVersion));
                _log.Debug(LogUtils.GetParamLog("availableFirmwareVersion", AvailableFirmwareVersion));
                _log.Debug(LogUtils.GetParamLog("availableFirmwareFileName", AvailableFirmwareFileName));
            }
            bool fwUpdateNeed = true;
            TextReader tr = new StreamReader(AvailableFirmwareFileName);
            if (String.IsNullOrEmpty(AvailableFirmwareVersion))
            {
                // An empty file yields null here, and the StartsWith call below then throws a
                // NullReferenceException to the caller.
                AvailableFirmwareVersion = tr.ReadLine();
                tr.Close();
                if (AvailableFirmwareVersion.StartsWith(":FW-Version_ "))
                {
                    // Example: a first line ":FW-Version_ 2.10" leaves "2.10" after the
                    // 13-character tag is dropped, and that text is compared with the installed
                    // version.
                    AvailableFirmwareVersion = AvailableFirmwareVersion.Substring(13,
                                                                                                                  AvailableFirmwareVersion.Length - 13);
                    if (AvailableFirmwareVersion == InstalledFirmwareVersion)
                    {
                        fwUpdateNeed = false;
                    }
                }
            }
            else
            {
                tr.Close();
                // The comparison is ordinal and case-sensitive, so "1.0a" and "1.0A" count as
                // different and an update is reported as needed.
                if (AvailableFirmwareVersion == InstalledFirmwareVersion)
                {
                    fwUpdateNeed = false;
                }
            }
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod(), fwUpdateNeed));
            }
            return fwUpdateNeed;
        }

        /// <summary>
        /// Detaches this controller's ten forwarding handlers from the device, then asks the device
        /// to disconnect. Only when that call returns true is the device disposed, Device cleared
        /// and a false DeviceConnectionChanged raised; on false, Device stays set, without
        /// handlers.
        /// </summary>
        public void Disconnect()
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
            }
            try
            {
                if (Device != null)
                {
                    // Handlers come off first, so events the old device raises while or after
                    // disconnecting are no longer passed on to this controller's listeners.
                    Device.ConfigUpdateFinished -= Device_ConfigUpdateFinished;
                    Device.FirmwareUpdateFinished -= Device_FirmwareUpdateFinished;
                    Device.BootloaderUpdateFinished -= Device_BootloaderUpdateFinished;
                    Device.RfidConfigUpdateFinished -= Device_RfidConfigUpdateFinished;
                    Device.LicenseSetFinished -= Device_LicenseSetFinished;
                    Device.ConfigUpdateProgressChanged -= Device_ConfigUpdateProgressChanged;
                    Device.FirmwareUpdateProgressChanged -= Device_FirmwareUpdateProgressChanged;
                    Device.BootloaderUpdateProgressChanged -= Device_BootloaderUpdateProgressChanged;
                    Device.RfidConfigUpdateProgressChanged -= Device_RfidConfigUpdateProgressChanged;
                    Device.LicenseSetProgressChanged -= Device_LicenseSetProgressChanged;

                    if (Device.Disconnect())
                    {
                        Device.Dispose();
                        Device = null;
                        if (DeviceConnectionChanged != null)
                        {
                            DeviceConnectionChanged(this, new DeviceConnectionEventArgs(false));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown, so the thread started by AsyncDisconnect
                // ends without an unhandled exception.
                _log.Error(ex);
            }
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Releases the device even when Disconnect fails, then shuts down the TORMEREX library.
        /// TORMEREXLib.Terminate is called even on systems where the constructor skipped TORMEREX setup.
        /// </summary>
        public void Dispose()
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
            }
            try
            {
                if (Device != null)
                {
                    // The result of Device.Disconnect is not checked here, the forwarding handlers
                    // stay attached, and no DeviceConnectionChanged event is raised.
                    Device.Disconnect();
                    Device.Dispose();
                    Device = null;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
            TORMEREXLib.Terminate();
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Runs a device dump on a background thread and returns at once. It switches to Silent
        /// mode, writes a semicolon-separated file with a header line, then repeatedly scans for a
        /// device while excluding the types already written, appending one row per device until a
        /// scan connects nothing. The thread ends the application in every case.
        /// </summary>
        public void DumpDevices(string dumpFileName)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("dumpFileName", dumpFileName));
            }
            // Silent hides the main form for the whole dump.
            ExecutionMode = ExecModes.Silent;
            Thread dumpThread = new Thread(() =>
            {
                _log.Info("Dump started.");
                FileStream fs = null;
                StreamWriter sw = null;
                // Types already dumped, passed as exclusions to each scan, so the loop ends once
                // no unlisted type connects. Two devices of the same type give one row, because
                // the type is excluded after the first.
                List<CalrefenDeviceTypes> exTypes
                         = new List<CalrefenDeviceTypes>();
                // The default stays at DumpError unless the loop completes. A file or folder that
                // cannot be created gives DumpErrorFile instead.
                DumpExitCode = DumpReturnCodes.DumpError;
                try
                {
                    try
                    {
                        // A bare file name lies in the working folder.
                        string dumpFileDir = Path.GetDirectoryName(Path.GetFullPath(dumpFileName));
                        // Creates any missing parent folders; an existing folder is left as it is.
                        Directory.CreateDirectory(dumpFileDir);
                        _log.Info("Creating dump file \"" + dumpFileName + "\"");
                        // File.Create replaces any existing file of that name.
                        fs = File.Create(dumpFileName);
                        sw = new StreamWriter(fs);
                        sw.WriteLine("Timestamp;DeviceType;UsbVid;UsbPid;SerialNo;FirmwareVersion;FirmwareCompileDateTime;ProductionId;");
                    }
                    catch (Exception)
                    {
                        // Fails the run as DumpErrorFile and rethrows to the outer handler, so the
                        // scan loop never starts.
                        DumpExitCode = DumpReturnCodes.DumpErrorFile;
                        throw;
                    }

                    try
                    {
                        // Each scan gets up to 60 s; if it takes longer, Wait returns anyway and
                        // Device is checked as it is.
                        int timeout = 60000;
                        bool finished = false;
                        while (!finished)
                        {
                            // The lock is taken before the scan starts, and the worker's
                            // completion handler needs the same lock to pulse. Monitor.Wait
                            // releases it while waiting, so the pulse cannot slip in before this
                            // thread is waiting and be lost.
                            lock (Sync.ScanAndConnectFinishMutex)
                            {
                                ScanAndConnect(exTypes.ToArray());
                                Monitor.Wait(Sync.ScanAndConnectFinishMutex,
                                             timeout);
                            }
                            // A device left in Device without being Connected also ends the loop,
                            // and stays in Device.
                            if (Device != null && Device.Connected)
                            {
                                // VID and PID are written as 0x plus at least four upper-case hex
                                // digits: 0x4B3 gives "0x04B3", while a value with more digits is
                                // kept whole.
                                string vid = "0x" + string.Format("{0:X}", Device.Vid).PadLeft(4, '0');
                                string pid = "0x" + string.Format("{0:X}", Device.Pid).PadLeft(4, '0');
                                // The firmware column joins the device's major and minor hex
                                // strings with a dot; the same string goes to UpdateValidator
                                // together with VID and PID to look up the type name.
                                string firmwareVersion = Device.FirmwareMajorHex + "." + Device.FirmwareMinorHex;
                                string deviceTypeName = new UpdateValidator().GetDeviceTypeName(vid, pid, firmwareVersion);
                                // The row follows the header's column order, trailing ';'
                                // included, with the local time first.
                                sw.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ";" + deviceTypeName + ";"
                                             + vid + ";" + pid + ";" + Device.SerialNo + ";" + firmwareVersion + ";"
                                             + Device.FirmwareCompileDateTime + ";" + Device.ProdId
                                             + ";");
                                exTypes.Add(Device.DeviceType);
                                // The device is dropped directly rather than through Disconnect(),
                                // so no DeviceConnectionChanged event is raised during a dump.
                                Device.Disconnect();
                                Device.Dispose();
                                Device = null;
                            }
                            else
                            {
                                // No connected device, whether the scan found none or timed out,
                                // ends the dump.
                                finished = true;
                            }
                        }
                        // Success is recorded only after the file has been closed.
                        sw.Close();
                        fs.Close();
                        sw.Dispose();
                        DumpExitCode = DumpReturnCodes.DumpSuccess;
                    }
                    catch (Exception)
                    {
                        // A failure while scanning or writing reports DumpError and rethrows to
                        // the outer handler, which logs it.
                        DumpExitCode = DumpReturnCodes.DumpError;
                        throw;
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }
                finally
                {
                    // Runs on success and on failure alike, so a dump run always ends the process,
                    // with the lines written so far in its file.
                    if (sw != null)
                        sw.Close();
                    Application.Exit();
                }
            })
            {
                Name = "DumpThread"
            };
            dumpThread.Start();
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Goes through Instance rather than this, so it disposes the shared controller, creating
        /// it first if none exists. Errors are logged.
        /// </summary>
        public void Finalize()
        {
            try
            {
                Instance.Dispose();
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Builds a new SwipeReaderDevice with TryVcom false, connects and, if that worked,
        /// disconnects at once; the Device property is not touched. The package run calls this at
        /// its end, in DupError and DupFinish.
        /// </summary>
        public void ForceSwipeReaderDevicesRelapseToVComMode()
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
            }
            try
            {
                var swipeReader = new SwipeReaderDevice
                {
                    TryVcom = false
                };
                if (swipeReader.Connect())
                {
                    swipeReader.Disconnect();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Returns an empty array when the device has no license support. Device must be set; there
        /// is no null check, so calling this with no device throws.
        /// </summary>
        public Guid[] GetLicenseGuids()
        {
            Guid[] licenseGuids = new Guid[]
                                  {
                                      };
            if (Device.SupportsLicense)
            {
                licenseGuids = Device.GetLicenseGuids();
            }
            return licenseGuids;
        }

        /// <summary>
        /// Shows a message box only when the shared controller is in Normal mode, and returns
        /// DialogResult.None in every other mode without showing anything. The box is owned by
        /// MainForm and opened through its UIThread helper, and the result is read after that call
        /// returns.
        /// </summary>
        public DialogResult GuiMessage(string MessageText, string MessageTitle,
                                                                     MessageBoxButtons MessageButtons, MessageBoxIcon MessageIcon)
        {
            DialogResult messageResult = DialogResult.None;
            if (_mainController.ExecutionMode == ExecModes.Normal)
            {
                MainForm.UIThread(() =>
                {
                    messageResult = MessageBox.Show(MainForm, MessageText,
                                                                          MessageTitle, MessageButtons, MessageIcon);
                    return;
                });
            }
            return messageResult;
        }

        /// <summary>
        /// Chooses the run mode from the command line. Examples: ["D:\x\pkg.dup"] starts a package
        /// run; ["/dump", "out.csv"] starts a dump; ["/dump"] alone, or "PKG.DUP" (EndsWith is
        /// case-sensitive), falls to Normal mode. Only the first one or two arguments are read.
        /// </summary>
        public void Initialize(string[] StartArgs)
        {
            if (StartArgs.Length > 0 && StartArgs[0].EndsWith(".dup"))
            {
                CallMode = DeviceUpdater.CallMode.Dup;
                ExecDup(StartArgs[0]);
            }
            else
            {
                if (StartArgs.Length > 1 && StartArgs[0] == "/dump")
                {
                    CallMode = DeviceUpdater.CallMode.Dump;
                    DumpDevices(StartArgs[1]);
                }
                else
                {
                    CallMode = DeviceUpdater.CallMode.Normal;
                    ExecutionMode = ExecModes.Normal;
                    // In Normal mode the connection menu item on the form is clicked in code; what
                    // follows is up to that item's handler.
                    MainForm.tsmiConnection.PerformClick();
                }
            }
        }

        /// <summary>
        /// Starts an asynchronous scan that skips the listed device types, and returns at once. The
        /// outcome shows in Device and through DeviceConnectionChanged; a caller that needs to wait
        /// must hold Sync.ScanAndConnectFinishMutex before calling and then Monitor.Wait on it, as
        /// DupConnect and the dump loop do, because the completion handler pulses it.
        /// </summary>
        public void ScanAndConnect(CalrefenDeviceTypes[] ExcludingDeviceTypes)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("excludingDeviceTypes", ExcludingDeviceTypes));
            }
            _asyncWorker = new BackgroundWorker();
            _asyncWorker.DoWork += AsyncScanAndConnect;
            _asyncWorker.RunWorkerCompleted += AsyncWorker_RunWorkerCompleted;
            // The worker receives an object array: the connect method first, then its data, which
            // AsyncScanAndConnect unpacks by position.
            _asyncWorker.RunWorkerAsync(new object[] {ConnectMethods.ExcludingDeviceTypes,
			ExcludingDeviceTypes});
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Works like the exclusion overload, but the worker tries only the given type, as
        /// DupReconnect needs for the device it is updating.
        /// </summary>
        public void ScanAndConnect(CalrefenDeviceTypes SpecificDeviceType)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("specificDeviceType", SpecificDeviceType));
            }
            _asyncWorker = new BackgroundWorker();
            _asyncWorker.DoWork += AsyncScanAndConnect;
            _asyncWorker.RunWorkerCompleted += AsyncWorker_RunWorkerCompleted;
            _asyncWorker.RunWorkerAsync(new object[] {ConnectMethods.SpecificDeviceType,
			SpecificDeviceType});
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Works like the other overloads with a one-element argument array: the worker tries every
        /// device type in enum order until one connects.
        /// </summary>
        public void ScanAndConnect()
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
            }
            _asyncWorker = new BackgroundWorker();
            _asyncWorker.DoWork += AsyncScanAndConnect;
            _asyncWorker.RunWorkerCompleted += AsyncWorker_RunWorkerCompleted;
            _asyncWorker.RunWorkerAsync(new object[] {ConnectMethods.Search});
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Reads the whole file into memory and hands the bytes to the other overload; this
        /// overload returns nothing.
        /// </summary>
        public void SetBootloader(string bootloaderFile)
        {
            FileStream fileStream = new FileStream(bootloaderFile, FileMode.Open,
                                                   FileAccess.Read);
            byte[] bootloaderData = new byte[fileStream.Length];
            fileStream.Read(bootloaderData, 0, Convert.ToInt32(fileStream.Length));
            fileStream.Close();
            SetBootloader(bootloaderData);
        }

        /// <summary>
        /// True means the device reports bootloader support and SetBootloader returned without
        /// throwing. False covers no support, a thrown error and no device at all, since a null
        /// Device fails inside the try.
        /// </summary>
        public bool SetBootloader(byte[] bootloaderData)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("bootloaderData", bootloaderData));
            }
            bool result = false;
            try
            {
                if (Device.SupportsBootloader)
                {
                    Device.SetBootloader(bootloaderData);
                    result = true;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod(), result));
            }
            return result;
        }

        /// <summary>
        /// Reads the whole file and returns the result of the byte overload.
        /// </summary>
        public bool SetConfig(string ConfigFile)
        {
            FileStream fileStream = new FileStream(ConfigFile, FileMode.Open, FileAccess.Read);
            byte[] configData = new byte[fileStream.Length];
            fileStream.Read(configData, 0, Convert.ToInt32(fileStream.Length));
            fileStream.Close();
            return SetConfig(configData);
        }

        /// <summary>
        /// True means config support is reported and the call did not throw. The package run treats
        /// false as a failed step.
        /// </summary>
        public bool SetConfig(byte[] ConfigData)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("configdata", ConfigData));
            }
            bool result = false;
            try
            {
                if (Device.SupportsConfigSet)
                {
                    Device.SetConfig(ConfigData);
                    result = true;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod(), result));
            }
            return result;
        }

        /// <summary>
        /// Reads the whole file; the package run passes the firmware path from its step here.
        /// </summary>
        public bool SetFirmware(string FirmwareFile)
        {
            FileStream fileStream = new FileStream(FirmwareFile, FileMode.Open, FileAccess.Read);
            byte[] firmwareData = new byte[fileStream.Length];
            fileStream.Read(firmwareData, 0, Convert.ToInt32(fileStream.Length));
            fileStream.Close();
            return SetFirmware(firmwareData);
        }

        /// <summary>
        /// Same result rules as SetConfig; on true the package run moves on to Reconnect.
        /// </summary>
        public bool SetFirmware(byte[] FirmwareData)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("firmwareData", FirmwareData));
            }
            bool result = false;
            try
            {
                if (Device.SupportsFirmware)
                {
                    Device.SetFirmware(FirmwareData);
                    result = true;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod(), result));
            }
            return result;
        }

        /// <summary>
        /// The stream is passed on as it is and not closed here, so the caller keeps ownership.
        /// </summary>
        public bool SetFirmwareStream(FileStream FirmwareFileStream)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("FirmwareFileStream", FirmwareFileStream));
            }
            bool result = false;
            try
            {
                if (Device.SupportsFirmwareStreamUpdate)
                {
                    Device.SetFirmwareStream(FirmwareFileStream);
                    result = true;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod(), result));
            }
            return result;
        }

        /// <summary>
        ///     Sets the barcode firmware.
        /// </summary>
        /// <param name="BarcodeFirmwareFile">The barcode firmware file.</param>
        /// <returns></returns>
        public bool SetBarcodeFirmware(string BarcodeFirmwareFile)
        {
            FileStream fileStream = new FileStream(BarcodeFirmwareFile, FileMode.Open,
                                                   FileAccess.Read);
            byte[] data = new byte[fileStream.Length];
            fileStream.Read(data, 0, Convert.ToInt32(fileStream.Length));
            fileStream.Close();
            return SetBarcodeFirmware(data);
        }

        /// <summary>
        ///     Sets the barcode firmware.
        /// </summary>
        /// <param name="BarcodeFirmwareData">The barcode firmware data.</param>
        /// <returns></returns>
        public bool SetBarcodeFirmware(byte[] BarcodeFirmwareData)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("BarcodeFirmwareData", BarcodeFirmwareData));
            }
            bool result = false;
            try
            {
                // False when the device lacks barcode firmware support, no device is set, or the
                // call throws.
                if (Device.SupportsBarcodeFirmwareUpdate)
                {
                    Device.SetBarcodeFirmware(BarcodeFirmwareData);
                    result = true;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod(), result));
            }
            return result;
        }

        /// <summary>
        /// Reads the font file and returns the result of the byte overload, logging enter and leave
        /// around both steps.
        /// </summary>
        public bool SetFont(string displayFontFile)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("displayFontFile", displayFontFile));
            }
            FileStream fileStream = new FileStream(displayFontFile, FileMode.Open, FileAccess.Read);
            byte[] displayFontData = new byte[fileStream.Length];
            fileStream.Read(displayFontData, 0, Convert.ToInt32(fileStream.Length));
            fileStream.Close();
            bool res = SetFont(displayFontData);
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod(), res));
            }
            return res;
        }

        public bool SetFont(byte[] fontData)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("fontData", fontData));
            }
            var result = false;
            try
            {
                if (Device.SupportsFont)
                {
                    // Unlike the firmware and config calls, the device's own return value becomes
                    // the result, so the device can report failure without throwing.
                    result = Device.SetFont(fontData);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                result = false;
            }
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod(), result));
            }
            return result;
        }

        /// <summary>
        /// The license text goes to the device unchanged; in a package run it is the file content
        /// as read, not the unwrapped JSON.
        /// </summary>
        public bool SetLicense(string license)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("license", license));
            }
            var result = false;
            try
            {
                if (Device.SupportsLicense)
                {
                    result = Device.SetLicense(license);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod(), result));
            }
            return result;
        }

        /// <summary>
        /// Validates the file against Model\RfidConfig.xsd in the program folder before sending it.
        /// Only a document for which Validate returns true reaches SetRfidConfig(XDocument);
        /// otherwise an exception is thrown rather than false returned, and file or schema errors
        /// also propagate, because nothing here catches them.
        /// </summary>
        public bool SetRfidConfig(string RfidConfigFile)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("RfidConfigFile", RfidConfigFile));
            }
            XDocument doc = new XDocument();
            XmlSchema schema;
            using (XmlTextReader schemaRdr = new XmlTextReader(System.IO.Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), @"Model\RfidConfig.xsd")))
            {
                schema = XmlSchema.Read(schemaRdr, null);
            }
            using (var inXmlStream = new FileStream(RfidConfigFile, FileMode.Open, FileAccess.Read))
            using (var inXmlReader = new XmlTextReader(inXmlStream))
            {
                // With no resolver the reader does not fetch external DTDs or entities while
                // loading.
                inXmlReader.XmlResolver = null;
                doc = XDocument.Load(inXmlReader);
            }
            var result = false;
            if (doc.Validate(schema))
            {
                result = SetRfidConfig(doc);
            }
            else
            {
                throw new Exception("XML file is not valid!");
            }
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod(), result));
            }
            return result;
        }

        /// <summary>
        /// True when the device has an RFID reader and SetRfidConfig did not throw; false without a
        /// reader, without a device, or on error.
        /// </summary>
        public bool SetRfidConfig(XDocument RfidConfigData)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("RfidConfigData", RfidConfigData));
            }
            var result = false;
            try
            {
                if (Device.HasRfidReader)
                {
                    Device.SetRfidConfig(RfidConfigData);
                    result = true;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod(), result));
            }
            return result;
        }

        /// <summary>
        /// Returns null when licensing is unsupported, no device is set or the call throws.
        /// </summary>
        public string ShowLicense(Guid guid)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("guid", guid));
            }
            string license = null;
            try
            {
                if (Device.SupportsLicense)
                {
                    license = Device.ShowLicense(guid);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod(), license));
            }
            return license;
        }

        /// <summary>
        /// Loads the image file into a Bitmap and stores it at the given page and position. False
        /// when the device has no display, the file cannot be loaded, or the call fails.
        /// </summary>
        public bool StoreDisplayImage(string displayImageFileName, int page, int pos)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("displayImageFileName", displayImageFileName));
                _log.Debug(LogUtils.GetParamLog("page", page));
                _log.Debug(LogUtils.GetParamLog("pos", pos));
            }
            var result = false;
            try
            {
                if (Device.SupportsDisplay)
                {
                    result = Device.StoreDisplayImage(new Bitmap(displayImageFileName), page,
                                                      pos);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                result = false;
            }
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod(), result));
            }
            return result;
        }

        /// <summary>
        /// Requests cancellation of the worker from the latest ScanAndConnect call; any exception
        /// from that request is logged, not thrown.
        /// </summary>
        private void AbortAsyncScanAndConnect()
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
            }
            try
            {
                _asyncWorker.CancelAsync();
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Worker body for all three ScanAndConnect overloads, run on a thread-pool thread. It
        /// probes device types by creating each one and calling Connect; the first success becomes
        /// Device with the forwarding handlers attached, and failed probes are disposed. At the end
        /// it raises DeviceConnectionChanged for the state of Device.
        /// </summary>
        private void AsyncScanAndConnect(object sender, DoWorkEventArgs e)
        {
            // Only the first SwipeReaderDevice probed in this scan is given TryVcom = true. After
            // any swipe-reader probe the flag turns false, so later swipe-reader probes in the
            // same scan keep the TryVcom value the new object starts with.
            bool tryVcom = true;
            // Element 0 of the argument array selects the mode; element 1, when present, holds the
            // type or the exclusion list.
            ConnectMethods connectMethod = (ConnectMethods)((object[])e.Argument)[0];
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("sender", sender));
                _log.Debug(LogUtils.GetParamLog("e", e));
            }
            try
            {
                CalrefenDevice dev = null;
                CalrefenDeviceTypes devType;
                bool found;
                CalrefenDeviceTypes[] exTypes;

                switch (connectMethod)
                {
                    case ConnectMethods.Search:
                        {
                            // Search tries every enum value in declaration order; a type whose
                            // Create throws is logged and passed over.
                            foreach (CalrefenDeviceTypes devTypeFor in Enum.GetValues(typeof(CalrefenDeviceTypes)))
                            {
                                try
                                {
                                    try
                                    {
                                        dev = CalrefenDevice.Create(devTypeFor);
                                    }
                                    catch (Exception exCreate)
                                    {
                                        _log.Warn("Cannot create " + devTypeFor, exCreate);
                                        dev = null;
                                    }

                                    if (dev != null)
                                    {
                                        _log.Debug("Try to connect to " + dev.GetType());
                                        if (typeof(SwipeReaderDevice).IsAssignableFrom(dev.GetType()))
                                        {
                                            if (tryVcom)
                                            {
                                                ((SwipeReaderDevice)dev).TryVcom = tryVcom;
                                            }
                                        }
                                        // On success the device is stored and the ten forwarding
                                        // handlers are attached, the same set Disconnect removes.
                                        if (dev.Connect())
                                        {
                                            Device = dev;
                                            Device.ConfigUpdateFinished
                                                 += Device_ConfigUpdateFinished;
                                            Device.FirmwareUpdateFinished
                                                 += Device_FirmwareUpdateFinished;
                                            Device.BootloaderUpdateFinished
                                                 += Device_BootloaderUpdateFinished;
                                            Device.RfidConfigUpdateFinished
                                                 += Device_RfidConfigUpdateFinished;
                                            Device.LicenseSetFinished += Device_LicenseSetFinished;
                                            Device.ConfigUpdateProgressChanged
                                                 += Device_ConfigUpdateProgressChanged;
                                            Device.FirmwareUpdateProgressChanged
                                                 += Device_FirmwareUpdateProgressChanged;
                                            Device.BootloaderUpdateProgressChanged
                                                 += Device_BootloaderUpdateProgressChanged;
                                            Device.RfidConfigUpdateProgressChanged
                                                 += Device_RfidConfigUpdateProgressChanged;
                                            Device.LicenseSetProgressChanged
                                                 += Device_LicenseSetProgressChanged;
                                        }
                                        if (typeof(SwipeReaderDevice).IsAssignableFrom(dev.GetType()))
                                        {
                                            if (tryVcom)
                                            {
                                                tryVcom = false;
                                            }
                                        }
                                        // Device is not cleared at the start of the scan, so
                                        // the loop ends only when this dev has connected.
                                        if (Device == dev)
                                        {
                                            break;
                                        }
                                        else
                                        {
                                            // A probe that did not connect is disposed before the
                                            // next type is tried.
                                            dev.Dispose();
                                            dev = null;
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // An error from one probe is logged and the loop moves on to
                                    // the next type.
                                    _log.Error(ex);
                                }
                            }
                        }
                        break;
                    case ConnectMethods.SpecificDeviceType:
                        {
                            // Exactly one type is tried; on failure Device keeps whatever it held
                            // before.
                            devType = (CalrefenDeviceTypes)((object[])e.Argument)[1];

                            try
                            {
                                dev = CalrefenDevice.Create(devType);
                            }
                            catch (Exception exCreate)
                            {
                                _log.Warn("Cannot create " + devType, exCreate);
                                dev = null;
                            }

                            if (dev != null)
                            {
                                _log.Debug("Try to connect to " + dev.GetType());
                                if (typeof(SwipeReaderDevice).IsAssignableFrom(dev.GetType()))
                                {
                                    if (tryVcom)
                                    {
                                        ((SwipeReaderDevice)dev).TryVcom = tryVcom;
                                    }
                                }
                                if (dev.Connect())
                                {
                                    Device = dev;
                                    Device.ConfigUpdateFinished += Device_ConfigUpdateFinished;
                                    Device.FirmwareUpdateFinished += Device_FirmwareUpdateFinished;
                                    Device.BootloaderUpdateFinished += Device_BootloaderUpdateFinished;
                                    Device.RfidConfigUpdateFinished += Device_RfidConfigUpdateFinished;
                                    Device.LicenseSetFinished += Device_LicenseSetFinished;
                                    Device.ConfigUpdateProgressChanged += Device_ConfigUpdateProgressChanged;
                                    Device.FirmwareUpdateProgressChanged += Device_FirmwareUpdateProgressChanged;
                                    Device.BootloaderUpdateProgressChanged += Device_BootloaderUpdateProgressChanged;
                                    Device.RfidConfigUpdateProgressChanged += Device_RfidConfigUpdateProgressChanged;
                                    Device.LicenseSetProgressChanged += Device_LicenseSetProgressChanged;
                                }
                                if (typeof(SwipeReaderDevice).IsAssignableFrom(dev.GetType()))
                                {
                                    if (tryVcom)
                                    {
                                        tryVcom = false;
                                    }
                                }
                                if (Device != dev)
                                {
                                    dev.Dispose();
                                    dev = null;
                                }
                            }
                            break;
                        }
                    case ConnectMethods.ExcludingDeviceTypes:
                        {
                            found = false;
                            // The exclusion check is a linear search for each enum value. Example:
                            // with four enum values and the first and third excluded, only the
                            // second and the fourth are probed, in that order.
                            exTypes = (CalrefenDeviceTypes[])((object[])e.Argument)[1];

                            foreach (CalrefenDeviceTypes devTypeFor in Enum.GetValues(typeof(CalrefenDeviceTypes)))
                            {
                                try
                                {
                                    // Reset for each type, so a match on one type does not carry
                                    // over to the next.
                                    found = false;
                                    foreach (CalrefenDeviceTypes exType in exTypes)
                                    {
                                        if (exType == devTypeFor)
                                        {
                                            found = true;
                                            break;
                                        }
                                    }
                                    if (found == false)
                                    {
                                        try
                                        {
                                            dev = CalrefenDevice.Create(devTypeFor);
                                        }
                                        catch (Exception exCreate)
                                        {
                                            _log.Warn("Cannot create " + devTypeFor, exCreate);
                                            dev = null;
                                        }

                                        if (dev != null)
                                        {
                                            _log.Debug("Try to connect to " + dev.GetType());
                                            if (typeof(SwipeReaderDevice).IsAssignableFrom(dev.GetType()))
                                            {
                                                if (tryVcom)
                                                {
                                                    ((SwipeReaderDevice)dev).TryVcom = tryVcom;
                                                }
                                            }
                                            if (dev.Connect())
                                            {
                                                Device = dev;
                                                Device.ConfigUpdateFinished
                                                     += Device_ConfigUpdateFinished;
                                                Device.FirmwareUpdateFinished
                                                     += Device_FirmwareUpdateFinished;
                                                Device.BootloaderUpdateFinished
                                                     += Device_BootloaderUpdateFinished;
                                                Device.RfidConfigUpdateFinished
                                                     += Device_RfidConfigUpdateFinished;
                                                Device.LicenseSetFinished
                                                     += Device_LicenseSetFinished;
                                                Device.ConfigUpdateProgressChanged
                                                     += Device_ConfigUpdateProgressChanged;
                                                Device.FirmwareUpdateProgressChanged
                                                     += Device_FirmwareUpdateProgressChanged;
                                                Device.BootloaderUpdateProgressChanged
                                                     += Device_BootloaderUpdateProgressChanged;
                                                Device.RfidConfigUpdateProgressChanged
                                                     += Device_RfidConfigUpdateProgressChanged;
                                                Device.LicenseSetProgressChanged
                                                     += Device_LicenseSetProgressChanged;
                                            }
                                            if (typeof(SwipeReaderDevice).IsAssignableFrom(dev.GetType()))
                                            {
                                                if (tryVcom)
                                                {
                                                    tryVcom = false;
                                                }
                                            }
                                            if (Device == dev)
                                            {
                                                break;
                                            }
                                            else
                                            {
                                                dev.Dispose();
                                                dev = null;
                                            }
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    _log.Error(ex);
                                }
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // Errors outside a single probe, such as a malformed argument array, are logged;
                // the connection event below is still raised.
                _log.Error(ex);
            }
            // The event reflects Device as it stands, which may still be a device from an earlier
            // scan if this one connected nothing. True is sent only for a set and connected
            // Device, false otherwise.
            if (Device != null)
            {
                if (Device.Connected)
                {
                    if (DeviceConnectionChanged != null)
                    {
                        DeviceConnectionChanged(this,
                                                new DeviceConnectionEventArgs(true));
                    }
                }
                else
                {
                    if (DeviceConnectionChanged != null)
                    {
                        DeviceConnectionChanged(this,
                                                new DeviceConnectionEventArgs(false));
                    }
                }
            }
            else
            {
                if (DeviceConnectionChanged != null)
                {
                    DeviceConnectionChanged(this,
                                            new DeviceConnectionEventArgs(false));
                }
            }
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Runs when the worker body returns. It detaches both handlers and disposes the worker,
        /// then pulses the finish mutex to wake one thread waiting on it; with no thread waiting
        /// the pulse has no effect, and a later Wait ends only by its timeout.
        /// </summary>
        private void AsyncWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled)
            {
                _log.Error("AsyncScanAndConnect failed", e.Error);
            }
            else
            {
                _log.Info("AsyncScanAndConnect done");
            }
            _asyncWorker.DoWork -= AsyncScanAndConnect;
            _asyncWorker.RunWorkerCompleted -= AsyncWorker_RunWorkerCompleted;
            _asyncWorker.Dispose();
            lock (Sync.ScanAndConnectFinishMutex)
            {
                Monitor.Pulse(Sync.ScanAndConnectFinishMutex);
            }
        }

        /// <summary>
        /// Passes the event on and then disconnects on a separate thread. Once Disconnect clears
        /// Device, the polling loop in DupDisconnectWait can end before its timeout.
        /// </summary>
        private void Device_BootloaderUpdateFinished(object sender,
                                                                                       UpdateFinishedEventArgs e)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
                _log.Debug("sender = " + sender);
                _log.Debug("e = " + e);
            }
            if (BootloaderUpdateFinished != null)
            {
                BootloaderUpdateFinished(sender, e);
            }
            AsyncDisconnect();
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Progress is passed on with the original sender and arguments; nothing else happens here.
        /// </summary>
        private void Device_BootloaderUpdateProgressChanged(object sender,
                                                                                              UpdateProgressChangedEventArgs e)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
                _log.Debug("sender = " + sender);
                _log.Debug("e = " + e);
            }
            if (BootloaderUpdateProgressChanged != null)
            {
                BootloaderUpdateProgressChanged(sender, e);
            }
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Same pattern as the bootloader handler: pass the event on, then disconnect in the
        /// background.
        /// </summary>
        private void Device_ConfigUpdateFinished(object sender,
                                                                          UpdateFinishedEventArgs e)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
                _log.Debug("sender = " + sender);
                _log.Debug("e = " + e);
            }
            if (ConfigUpdateFinished != null)
            {
                ConfigUpdateFinished(sender, e);
            }
            AsyncDisconnect();
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Forwards config progress unchanged.
        /// </summary>
        private void Device_ConfigUpdateProgressChanged(object sender,
                                                                                     UpdateProgressChangedEventArgs e)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
                _log.Debug("sender = " + sender);
                _log.Debug("e = " + e);
            }
            if (ConfigUpdateProgressChanged != null)
            {
                ConfigUpdateProgressChanged(sender, e);
            }
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// After a firmware update the device is disconnected in the background; once Disconnect
        /// clears Device, DupDisconnectWait stops waiting and the package run goes on to Reconnect.
        /// </summary>
        private void Device_FirmwareUpdateFinished(object sender,
                                                                            UpdateFinishedEventArgs e)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
                _log.Debug("sender = " + sender);
                _log.Debug("e = " + e);
            }
            if (FirmwareUpdateFinished != null)
            {
                FirmwareUpdateFinished(sender, e);
            }
            AsyncDisconnect();
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Forwards firmware progress unchanged.
        /// </summary>
        private void Device_FirmwareUpdateProgressChanged(object sender,
                                                                                       UpdateProgressChangedEventArgs e)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
                _log.Debug("sender = " + sender);
                _log.Debug("e = " + e);
            }
            if (FirmwareUpdateProgressChanged != null)
            {
                FirmwareUpdateProgressChanged(sender, e);
            }
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Unlike the firmware, config and bootloader handlers, this one does not disconnect the
        /// device.
        /// </summary>
        private void Device_LicenseSetFinished(object sender,
                                                                        UpdateFinishedEventArgs e)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("sender", sender));
                _log.Debug(LogUtils.GetParamLog("e", e));
            }
            if (LicenseSetFinished != null)
            {
                LicenseSetFinished(sender, e);
            }
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Forwards license progress unchanged.
        /// </summary>
        private void Device_LicenseSetProgressChanged(object sender, UpdateProgressChangedEventArgs e)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("sender", sender));
                _log.Debug(LogUtils.GetParamLog("e", e));
            }
            if (LicenseSetProgressChanged != null)
            {
                LicenseSetProgressChanged(sender, e);
            }
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Like the license handler, this one leaves the device connected.
        /// </summary>
        private void Device_RfidConfigUpdateFinished(object sender,
                                                                              UpdateFinishedEventArgs e)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
                _log.Debug("sender = " + sender);
                _log.Debug("e = " + e);
            }
            if (RfidConfigUpdateFinished != null)
            {
                RfidConfigUpdateFinished(sender, e);
            }
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Forwards RFID config progress unchanged.
        /// </summary>
        private void Device_RfidConfigUpdateProgressChanged(object sender,
                                                                                         UpdateProgressChangedEventArgs e)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
                _log.Debug("sender = " + sender);
                _log.Debug("e = " + e);
            }
            if (RfidConfigUpdateProgressChanged != null)
            {
                RfidConfigUpdateProgressChanged(sender, e);
            }
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Starts a package run from a .dup zip file. It resolves the path, extracts the archive to
        /// a fixed temp folder, builds the package handler from defaults_config.xml, opens the
        /// update log and, in Normal mode, asks the user to confirm. If the run goes ahead, it
        /// resets the run state and starts the timer that calls ExecDupStep; the device work then
        /// happens on timer ticks, not in this method.
        /// </summary>
        public void ExecDup(string dupFile)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("dupFile", dupFile));
            }
            // The exit code starts as a general error, so a failure before any step runs leaves
            // DUP_ERROR, or DUP_ERROR_NO_FILE for a missing file.
            _dupExitCode = DupReturnCodes.DUP_ERROR;
            bool showDupContent = false;
            FileInfo fi = new FileInfo(dupFile);
            _log.Debug("Resolving path: " + fi.FullName);
            string dupFileExpand = GetUNCPath(fi.FullName);
            // Every run extracts into the same %temp%\DeviceUpdater\DUP folder, so files from an
            // earlier run can still be there.
            string dupExtractPath = Environment.ExpandEnvironmentVariables("%temp%")
                                     + "\\DeviceUpdater\\DUP";
            try
            {
                if (File.Exists(dupFileExpand)) // Check if DUP file exists
                {
                    ZipFile dupZipfile = new ZipFile(dupFileExpand);
                    _log.Debug("Extracting " + dupFileExpand + " to " + dupExtractPath);
                    string packageInfoFileName = "";
                    string defaultsConfigFileName = "";
                    foreach (ZipEntry zipEntry in dupZipfile.Entries)
                    {
                        // GetDupEntryPath throws for an entry that would end up outside the
                        // extraction folder; the catch at the end logs it and the run stops with
                        // DUP_ERROR before anything is extracted.
                        string entryPath = GetDupEntryPath(dupExtractPath, zipEntry.FileName);
                        // Whatever an earlier extraction left at the entry's path is removed
                        // first, a folder with all of its content, so ExtractAll writes into empty
                        // places.
                        if (zipEntry.IsDirectory == true)
                        {
                            if (Directory.Exists(entryPath))
                            {
                                _log.Debug("Deleting old temp directory: " + dupExtractPath
                                           + "\\" + zipEntry.FileName);
                                Directory.Delete(entryPath, true);
                            }
                        }
                        else
                        {
                            if (File.Exists(entryPath))
                            {
                                _log.Debug("Deleting old temp directory: " + dupExtractPath + "\\"
                                           + zipEntry.FileName);
                                File.Delete(entryPath);
                            }
                        }
                        // The two control files are found by name suffix at any depth in the
                        // archive; if several match, the last one listed wins. If the package info
                        // file is missing, its name stays empty and the StreamReader below is
                        // pointed at the folder itself, which throws into the catch.
                        if (zipEntry.FileName.EndsWith("UpdatePackageInfo.txt"))
                        {
                            packageInfoFileName = zipEntry.FileName;
                        }
                        else
                        {
                            if (zipEntry.FileName.EndsWith("defaults_config.xml"))
                            {
                                defaultsConfigFileName = zipEntry.FileName;
                            }
                        }
                    }
                    // Extraction happens only after every entry has passed the path check above.
                    dupZipfile.ExtractAll(dupExtractPath + "\\");
                    dupZipfile.Dispose();
                    // The package info text is read only in Normal mode, as the notification
                    // dialog's content; the reader is closed after the mode branch.
                    StreamReader sr = new StreamReader(dupExtractPath
                                                       + "\\" + packageInfoFileName);
                    _log.Info("Loading file: " + dupExtractPath + "\\" + defaultsConfigFileName);
                    _deviceUpdatePackageHandler
                         = new DeviceUpdatePackageHandler(
                              new FileInfo(dupExtractPath + "\\" + defaultsConfigFileName));
                    // The package decides the execution mode; Silent here hides the form for the
                    // rest of the run.
                    ExecutionMode = _deviceUpdatePackageHandler.ExecMode;
                    // The log file name is "DUP_" plus the local start time in yyyyMMdd_HHmmss
                    // form.
                    _deviceUpdatePackageHandler.CreateUpdateLogFile("DUP_"
                                                                    + DateTime.Now.ToString(
                                                                         "yyyyMMdd_HHmmss"));
                    _deviceUpdatePackageHandler.AddUpdateLogLine("Executing " + dupFileExpand);
                    _log.Info("Execution mode: " + _deviceUpdatePackageHandler.ExecMode);
                    _deviceUpdatePackageHandler.AddUpdateLogLine("Execution mode =  "
                                                                 + _deviceUpdatePackageHandler
                                                                    .ExecMode);
                    // Only Normal mode asks; any other mode goes ahead as if confirmed. A declined
                    // package leaves the exit code at DUP_ERROR and starts no timer.
                    if (_deviceUpdatePackageHandler.ExecMode == ExecModes.Normal)
                    {
                        DeviceUpdatePackageNotification
                            deviceUpdatePackageNotification = new DeviceUpdatePackageNotification(
                            sr.ReadToEnd());
                        showDupContent = (deviceUpdatePackageNotification.ShowDialog()
                                          == DialogResult.OK);
                        _log.Info("User has " + (showDupContent ? "confirmed" : "declined")
                                  + " update package notification.");
                        _deviceUpdatePackageHandler.AddUpdateLogLine("User has "
                                                                     + (showDupContent
                                                                           ? "confirmed"
                                                                           : "declined")
                                                                     + " update package notification.");
                    }
                    else
                    {
                        showDupContent = true;
                        _log.Info("Update package notification skipped");
                        _deviceUpdatePackageHandler.AddUpdateLogLine(
                         "Update package notification skipped");
                    }
                    sr.Close();
                    if (showDupContent)
                    {
                        // Run state is reset before the timer starts, so a second package in the
                        // same process starts from Connect with no handled types.
                        _currentDupDeviceType = CalrefenDeviceTypes.Unknown;
                        _processedDupDeviceTypes
                             = new List<CalrefenDeviceTypes>();
                        DeviceUpdatePackageHandlingProgress = true;
                        AsyncDupHandlingErrorMessage = "";
                        MainForm.SetStatusInfo("Processing device update package...");
                        _log.Info("Processing device update package");
                        _nextDupHandlingStep = DeviceUpdatePackageHandlingSteps.Connect;
                        // Elapsed runs on a thread-pool thread. ExecDupStep stops the timer on
                        // entry and restarts it at the end, so each step finishes before the next
                        // 1000 ms interval is counted.
                        _dupTimer = new System.Timers.Timer
                        {
                            Interval = 1000
                        };
                        _dupTimer.Elapsed += ExecDupStep;
                        _dupTimer.Start();
                    }
                    // The GUI is refreshed whether or not the package was confirmed.
                    MainForm.UpdateGui();
                }
                else
                {
                    _log.Error("File does not exist: " + dupFileExpand);
                    _dupExitCode = DupReturnCodes.DUP_ERROR_NO_FILE;
                }
            }
            catch (Exception ex)
            {
                // Any failure here is logged and not rethrown; if it happened before the timer was
                // started, no step runs and the exit code keeps its last value.
                _log.Error(ex);
            }
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Resolves a package entry name to an absolute path under the extraction folder and
        /// rejects any entry that would land outside it. The trailing separator on basePath matters
        /// for the prefix test: without it, an extract folder "C:\Temp\DUP" would accept
        /// "C:\Temp\DUPX\file", because that path also starts with "C:\Temp\DUP". The comparison
        /// ignores case because Windows paths do.
        /// </summary>
        private static string GetDupEntryPath(string extractPath, string entryName)
        {
            string basePath = Path.GetFullPath(extractPath).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // Example: with base "C:\T\DUP\", the entry "sub\a.txt" resolves to
            // "C:\T\DUP\sub\a.txt" and passes, while "..\a.txt" resolves to "C:\T\a.txt" and is
            // rejected; a rooted entry name replaces the base in Path.Combine and is rejected the
            // same way.
            string fullPath = Path.GetFullPath(Path.Combine(basePath, entryName));
            if (!fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
            {
                throw new IOException("Package entry lies outside the extraction folder: " + entryName);
            }
            return fullPath;
        }

        /// <summary>
        /// Connect step: scans for any device type not handled yet in this run and waits up to 40 s
        /// under the finish mutex. On success it resets the step index, has the handler schedule
        /// steps for the form's current VID, PID and firmware, records the type and moves to
        /// Update. With no device it moves to Finish if some device was already handled, otherwise
        /// to Error with the handler's no-device texts.
        /// </summary>
        private void DupConnect()
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
            }
            int timeout = 60000;
            MainForm.SetStatusInfo("Searching for devices...", -1);
            _deviceUpdatePackageHandler.AddUpdateLogLine("Connecting to device");
            _log.Info("starting ScanAndConnect, then sleeping a short period of time");

            // As in the dump loop, the lock is held before the scan starts, so the completion
            // pulse cannot arrive before Wait.
            lock (Sync.ScanAndConnectFinishMutex)
            {
                // The scan gets 40 s here; Wait returns earlier when the completion handler
                // pulses.
                timeout = 40000;
                ScanAndConnect(_processedDupDeviceTypes.ToArray());
                Monitor.Wait(Sync.ScanAndConnectFinishMutex, timeout);
            }
            if (Device != null && Device.Connected)
            {
                _dupUpdateIndex = 0;
                // Steps are chosen from the VID, PID and firmware values held by the form, not
                // read from Device, so those values need to be current by the time the scan
                // completes.
                _deviceUpdatePackageHandler.ScheduleDeviceUpdateSteps(MainForm.CurrentVid,
                                                                      MainForm.CurrentPid, MainForm.CurrentFirmwareHex);
                _currentDupDeviceType = Device.DeviceType;
                // Adding the type here is what keeps the next Connect step from picking the same
                // device again.
                _processedDupDeviceTypes.Add(Device.DeviceType);
                _nextDupHandlingStep = DeviceUpdatePackageHandlingSteps.Update;
                _deviceUpdatePackageHandler.AddUpdateLogLine("Device connected: " + Device.DeviceType
                                                             + " (VID: " + MainForm.CurrentVid + ", PID: " + MainForm.CurrentPid + ", FW: "
                                                             + MainForm.CurrentFirmware + ")");
            }
            else
            {
                _deviceUpdatePackageHandler.AddUpdateLogLine("No device found");
                // A search that finds nothing after at least one handled device counts as the
                // normal end of the run.
                if (_processedDupDeviceTypes.Count > 0)
                {
                    _nextDupHandlingStep = DeviceUpdatePackageHandlingSteps.Finish;
                }
                else
                {
                    _log.Error("Device not connected after executing ScanAndConnect. No Device finished yet");
                    _dupExitCode = DupReturnCodes.DUP_ERROR_NO_DEVICE;
                    _dupHandlingErrorIcon = _deviceUpdatePackageHandler.NoDeviceFoundMessageBoxIcon;
                    _dupHandlingErrorTitle = _deviceUpdatePackageHandler.NoDeviceFoundMessageBoxTitle;
                    _dupHandlingErrorMessage = _deviceUpdatePackageHandler.NoDeviceFoundMessageBoxText;
                    _nextDupHandlingStep = DeviceUpdatePackageHandlingSteps.Error;
                }
            }
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Polls every interval ms while Device is set and connected, adding interval to
        /// waitDuration before each sleep, and returns once Device is null or disconnected, leaving
        /// the next step as the caller set it. Example: waitDuration 0, interval 1000, timeout
        /// 15000 allows 15 sleeps; if the device was still connected when the 15th began, 15000
        /// &gt;= 15000 and the step switches to Error. A timeout at or below the interval fails
        /// after the first sleep.
        /// </summary>
        private void DupDisconnectWait(int waitDuration, int interval, int timeout)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("waitDuration", waitDuration));
                _log.Debug(LogUtils.GetParamLog("interval", interval));
                _log.Debug(LogUtils.GetParamLog("timeout", timeout));
            }
            while (Device != null && Device.Connected)
            {
                waitDuration = waitDuration + interval;
                Thread.Sleep(interval);
                if (waitDuration >= timeout)
                {
                    _log.Error("Update Timeout Expired (" + timeout + "ms)");
                    _dupHandlingErrorMessage = "Update timeout expired";
                    _dupHandlingErrorTitle = "Device udpate failed";
                    _dupHandlingErrorIcon = MessageBoxIcon.Hand;
                    _nextDupHandlingStep = DeviceUpdatePackageHandlingSteps.Error;
                    break;
                }
            }
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Error step: ends the run. Clearing the progress flag first means ExecDupStep will not
        /// restart the timer and will delete the extracted package after this returns. The message
        /// box appears only in Normal mode, and Device is disconnected but not disposed or cleared.
        /// </summary>
        private void DupError()
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
            }
            DeviceUpdatePackageHandlingProgress = false;
            _log.Error("DeviceUpdaterPackageHandlingError: " + _dupHandlingErrorMessage);
            _deviceUpdatePackageHandler.AddUpdateLogLine("Error: " + _dupHandlingErrorMessage);
            GuiMessage(_dupHandlingErrorMessage, _dupHandlingErrorTitle, MessageBoxButtons.OK, _dupHandlingErrorIcon);
            if (Device != null && Device.Connected)
            {
                Device.Disconnect();
                if (DeviceConnectionChanged != null)
                {
                    DeviceConnectionChanged(this, new DeviceConnectionEventArgs(false));
                }
            }
            _deviceUpdatePackageHandler.AddUpdateLogLine(
             "Force SwipeReader devices to relapse to VCOM mode");
            ForceSwipeReaderDevicesRelapseToVComMode();
            // In Silent and Unattended modes the log is finalized and the application exits; in
            // other modes UpdatePackageFinished reports failure with the error title and the
            // program keeps running.
            if (_deviceUpdatePackageHandler.ExecMode != ExecModes.Silent
                && _deviceUpdatePackageHandler.ExecMode != ExecModes.Unattended)
            {
                if (UpdatePackageFinished != null)
                {
                    UpdatePackageFinished(this,
                                          new UpdateFinishedEventArgs(false,
                                                                                                 _dupHandlingErrorTitle));
                }
                _deviceUpdatePackageHandler.FinalizeUpdateLogFile();
            }
            else
            {
                _deviceUpdatePackageHandler.AddUpdateLogLine("Exiting DeviceUpdater");
                _deviceUpdatePackageHandler.FinalizeUpdateLogFile();
                Application.Exit();
            }
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Finish step: reports success, drops any connected device, resets swipe readers and ends
        /// the run the same way DupError does in each mode. The closing message box appears only in
        /// Normal mode, because GuiMessage shows nothing otherwise.
        /// </summary>
        private void DupFinish()
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
            }
            _log.Info("Device update successful");
            _deviceUpdatePackageHandler.AddUpdateLogLine("Device update successful");
            MainForm.SetStatusInfo("Device update successful");
            if (Device != null && Device.Connected)
            {
                Device.Disconnect();
                Device.Dispose();
                Device = null;
                if (DeviceConnectionChanged != null)
                {
                    DeviceConnectionChanged(this, new DeviceConnectionEventArgs(false));
                }
            }
            _deviceUpdatePackageHandler.AddUpdateLogLine(
             "Force SwipeReader devices to relapse to VCOM mode");
            ForceSwipeReaderDevicesRelapseToVComMode();
            if (_deviceUpdatePackageHandler.ExecMode != ExecModes.Silent
                && _deviceUpdatePackageHandler.ExecMode != ExecModes.Unattended)
            {
                if (UpdatePackageFinished != null)
                {
                    UpdatePackageFinished(this,
                                          new UpdateFinishedEventArgs(true));
                }
                _deviceUpdatePackageHandler.FinalizeUpdateLogFile();
            }
            else
            {
                _deviceUpdatePackageHandler.AddUpdateLogLine("Exiting DeviceUpdater");
                _deviceUpdatePackageHandler.FinalizeUpdateLogFile();
                Application.Exit();
            }
            GuiMessage("Device update package execution finished!",
            "Device update package execution", MessageBoxButtons.OK, MessageBoxIcon.Information);
            // The progress flag is cleared last, so ExecDupStep then stops the timer and deletes
            // the package folder.
            DeviceUpdatePackageHandlingProgress = false;
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Reconnect step: after a 5 s pause, tries up to 50 times to reconnect the device type
        /// being updated, each try waiting up to 60 s for the scan plus 500 ms between tries, so
        /// the worst case is 5 + 50 × 60.5 = 3030 s. Success returns to Update; failure goes back
        /// to Connect, whose exclusions include this type, so the run moves on to another device.
        /// </summary>
        private void DupReconnect()
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
            }
            int timeout = 35000;
            MainForm.SetStatusInfo("Reconnecting...");
            _deviceUpdatePackageHandler.AddUpdateLogLine("Reconnecting device");

            Thread.Sleep(5000);

            for (int i = 0; i < 50; i++)
            {
                lock (Sync.ScanAndConnectFinishMutex)
                {
                    timeout = 60000;
                    ScanAndConnect(_currentDupDeviceType);
                    Monitor.Wait(Sync.ScanAndConnectFinishMutex, timeout);
                    if (Device != null && Device.Connected)
                    {
                        // The count starts at 0, so success on the first try logs 0.
                        _log.Debug("Reconnect successful after " + i + " trys");
                        break;
                    }
                }
                // The pause runs outside the lock and is skipped after a successful try because of
                // the break.
                Thread.Sleep(500);
            }

            if (Device != null && Device.Connected)
            {
                _deviceUpdatePackageHandler.AddUpdateLogLine("Device reconnected");
                _nextDupHandlingStep = DeviceUpdatePackageHandlingSteps.Update;
            }
            else
            {
                _deviceUpdatePackageHandler.AddUpdateLogLine(
                 "Reconnect failed (timeout). Continue searching next device");
                MainForm.SetStatusInfo("Reconnect failed (timeout). Continue searching next device");
                _log.Debug("Reconnect failed (timeout). Continue searching next device");
                _nextDupHandlingStep = DeviceUpdatePackageHandlingSteps.Connect;
                // The timeout code can still be overwritten by DUP_SUCCESS if a later device's
                // step succeeds.
                _dupExitCode = DupReturnCodes.DUP_ERROR_TIMEOUT;
            }
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Update step: runs one scheduled step per tick. It maps the step object to a kind, skips
        /// steps whose file is missing, applies the step and sets the next state, and, when a
        /// disconnect is expected, waits for it before returning. When the index has passed the
        /// last step, the next state is Finish.
        /// </summary>
        private void DupUpdate()
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
            }
            bool deviceDisconnectAwaited = false;
            int waitDuration = 0;
            int interval = 0;
            int timeout = 0;

            if (_dupUpdateIndex <= _deviceUpdatePackageHandler.DeviceUpdateSteps.Length - 1)
            {
                DeviceUpdateStep updStep = _deviceUpdatePackageHandler.DeviceUpdateSteps[
                 _dupUpdateIndex];
                DeviceUpdateStepType nextStep = DeviceUpdateStepType.Undefined;
                // The index moves on before the step runs, so a failing or skipped step is not
                // retried, and the ElementNumber in error texts is one-based: the first step
                // reports 1.
                _dupUpdateIndex = _dupUpdateIndex + 1;
                // The kind is decided by type tests in this order; a step matching none of them
                // stays Undefined.
                if (typeof(DeviceUpdateStepFirmware).IsAssignableFrom(updStep.GetType()))
                {
                    nextStep = DeviceUpdateStepType.Firmware;
                }
                else
                {
                    if (typeof(DeviceUpdateStepConfiguration).IsAssignableFrom(updStep.GetType()))
                    {
                        nextStep = DeviceUpdateStepType.Configuration;
                    }
                    else
                    {
                        if (typeof(DeviceUpdateStepDisplayImage).IsAssignableFrom(updStep.GetType()))
                        {
                            nextStep = DeviceUpdateStepType.DisplayImage;
                        }
                        else
                        {
                            if (typeof(DeviceUpdateStepDisplayFont).IsAssignableFrom(updStep.GetType()))
                            {
                                nextStep = DeviceUpdateStepType.DisplayFont;
                            }
                            else
                            {
                                if (typeof(DeviceUpdateStepRfidConfiguration).IsAssignableFrom(updStep.GetType()))
                                {
                                    nextStep = DeviceUpdateStepType.RfidConfiguration;
                                }
                                else
                                {
                                    if (typeof(DeviceUpdateStepLicense).IsAssignableFrom(updStep.GetType()))
                                    {
                                        nextStep = DeviceUpdateStepType.License;
                                    }
                                }
                            }
                        }
                    }
                }
                if (nextStep != DeviceUpdateStepType.Undefined)
                {
                    _deviceUpdatePackageHandler.AddUpdateLogLine("Next update: " + nextStep);
                    // A missing file skips the step with Update as the next state; this check
                    // comes before any force flag or version test.
                    if (!File.Exists(updStep.Value))
                    {
                        string skipMessage = "No default " + nextStep + " defined in this package for this device! VID: " + MainForm.CurrentVid + ", PID: " + MainForm.CurrentPid + ", FW: " + MainForm.CurrentFirmware;
                        _log.Error(skipMessage + " Continuing with next update step");
                        _deviceUpdatePackageHandler.AddUpdateLogLine(skipMessage + " Continuing with next update step.");
                        MainForm.SetStatusInfo(skipMessage);
                        _nextDupHandlingStep = DeviceUpdatePackageHandlingSteps.Update;
                    }
                    else
                    {
                        switch (nextStep)
                        {
                            case DeviceUpdateStepType.Firmware:
                                DeviceUpdateStepFirmware dusFw = (DeviceUpdateStepFirmware)updStep;
                                waitDuration = 0;
                                // Firmware uses the timeout given by the step; the other kinds use
                                // 15000 ms.
                                timeout = dusFw.UpdateTimeout;
                                interval = 1000;
                                // Updates when forced; otherwise only when CheckFwUpdateNeed finds
                                // that the available version differs from the firmware the form
                                // holds for the device.
                                if (dusFw.ForceUpdate ||
                                    !dusFw.ForceUpdate && CheckFwUpdateNeed(MainForm.CurrentFirmware,
                                                                            dusFw.Version, dusFw.Value)
                                    )
                                {
                                    deviceDisconnectAwaited = true;
                                    _log.Info("Updating device with " + nextStep + ": "
                                              + dusFw.Value);
                                    _deviceUpdatePackageHandler.AddUpdateLogLine("Updating device with "
                                                                                 + nextStep + ": " + dusFw.Value);
                                    if (SetFirmware(dusFw.Value))
                                    {
                                        // Reconnect is set now, but the disconnect wait at the end
                                        // of this method runs first.
                                        _nextDupHandlingStep = DeviceUpdatePackageHandlingSteps.Reconnect;
                                        _dupExitCode = DupReturnCodes.DUP_SUCCESS;
                                    }
                                    else
                                    {
                                        _dupExitCode = DupReturnCodes.DUP_ERROR_FIRMWARE;
                                        _dupHandlingErrorMessage = "Firmware update failed";
                                        _dupHandlingErrorTitle = "Device udpate failed";
                                        _dupHandlingErrorIcon = MessageBoxIcon.Hand;
                                        _nextDupHandlingStep = DeviceUpdatePackageHandlingSteps.Error;
                                    }
                                }
                                else
                                {
                                    deviceDisconnectAwaited = false;
                                    _dupExitCode = DupReturnCodes.DUP_SUCCESS;
                                    _log.Info("Skipping firmware update");
                                    _deviceUpdatePackageHandler.AddUpdateLogLine(
                                     "Skipping firmware update (firmware is already up to date)");
                                    MainForm.SetStatusInfo(
                                     "Skip firmware update (firmware is already up to date)");
                                    // A 2 s pause on this timer thread before the next tick; no
                                    // disconnect wait follows.
                                    Thread.Sleep(2000);
                                    _nextDupHandlingStep = DeviceUpdatePackageHandlingSteps.Update;
                                    // Skip firmware update, continue with next update step 
                                }
                                break;
                            case DeviceUpdateStepType.Configuration:
                                DeviceUpdateStepConfiguration dusPs = (DeviceUpdateStepConfiguration)updStep;
                                waitDuration = 0;
                                timeout = 15000;
                                interval = 1000;
                                // A configuration update always waits for the device to drop and
                                // then reconnects.
                                deviceDisconnectAwaited = true;
                                _log.Info("Updating device with " + nextStep + ": " + dusPs.Value);
                                _deviceUpdatePackageHandler.AddUpdateLogLine("Updating device with "
                                                                             + nextStep + ": " + dusPs.Value);
                                if (SetConfig(dusPs.Value))
                                {
                                    _nextDupHandlingStep = DeviceUpdatePackageHandlingSteps.Reconnect;
                                    _dupExitCode = DupReturnCodes.DUP_SUCCESS;
                                }
                                else
                                {
                                    _dupExitCode = DupReturnCodes.DUP_ERROR_CONFIG;
                                    _dupHandlingErrorMessage = "Config update failed";
                                    _dupHandlingErrorTitle = "Device udpate failed";
                                    _dupHandlingErrorIcon = MessageBoxIcon.Hand;
                                    _nextDupHandlingStep = DeviceUpdatePackageHandlingSteps.Error;
                                }
                                break;
                            case DeviceUpdateStepType.DisplayFont:
                                DeviceUpdateStepDisplayFont dusDf = (DeviceUpdateStepDisplayFont)updStep;
                                waitDuration = 0;
                                timeout = 15000;
                                interval = 1000;
                                // Display font, display image and license steps wait for a
                                // disconnect only when the step asks for a reboot.
                                deviceDisconnectAwaited = dusDf.Reboot;
                                _log.Info("Updating device with " + nextStep + ": " + dusDf.Value);
                                _deviceUpdatePackageHandler.AddUpdateLogLine("Updating device with "
                                                                             + nextStep + ": " + dusDf.Value);
                                MainForm.SetStatusInfo("Set display font");
                                if (SetFont(dusDf.Value))
                                {
                                    if (dusDf.Reboot)
                                    {
                                        // Reboot and then Disconnect; when the device's Disconnect
                                        // returns true, Device is cleared and the wait at the end
                                        // returns at once.
                                        Device.Reboot();
                                        Disconnect();
                                        _nextDupHandlingStep = DeviceUpdatePackageHandlingSteps.Reconnect;
                                    }
                                    else
                                    {
                                        _nextDupHandlingStep = DeviceUpdatePackageHandlingSteps.Update;
                                    }
                                    _dupExitCode = DupReturnCodes.DUP_SUCCESS;
                                }
                                else
                                {
                                    _dupExitCode = DupReturnCodes.DUP_ERROR_DISPLAY_FONT;
                                    _dupHandlingErrorMessage = "Seting display font failed";
                                    _dupHandlingErrorTitle = "Device udpate failed";
                                    _dupHandlingErrorIcon = MessageBoxIcon.Hand;
                                    _nextDupHandlingStep = DeviceUpdatePackageHandlingSteps.Error;
                                }
                                break;
                            case DeviceUpdateStepType.DisplayImage:
                                DeviceUpdateStepDisplayImage dusDi = (DeviceUpdateStepDisplayImage)updStep;
                                waitDuration = 0;
                                timeout = 15000;
                                interval = 1000;
                                deviceDisconnectAwaited = dusDi.Reboot;
                                _log.Info("Updating device with " + nextStep + ": " + dusDi.Value);
                                _deviceUpdatePackageHandler.AddUpdateLogLine("Updating device with "
                                                                             + nextStep + ": " + dusDi.Value);
                                MainForm.SetStatusInfo("Set display image at page " + dusDi.Page
                                                       + ", pos " + dusDi.Pos);
                                if (StoreDisplayImage(dusDi.Value, dusDi.Page, dusDi.Pos))
                                {
                                    if (dusDi.Reboot)
                                    {
                                        Device.Reboot();
                                        Disconnect();
                                        _nextDupHandlingStep = DeviceUpdatePackageHandlingSteps.Reconnect;
                                    }
                                    else
                                    {
                                        _nextDupHandlingStep = DeviceUpdatePackageHandlingSteps.Update;
                                    }
                                    _dupExitCode = DupReturnCodes.DUP_SUCCESS;
                                }
                                else
                                {
                                    _dupExitCode = DupReturnCodes.DUP_ERROR_DISPLAY_IMAGE;
                                    _dupHandlingErrorMessage = "Seting display image failed";
                                    _dupHandlingErrorTitle = "Device udpate failed";
                                    _dupHandlingErrorIcon = MessageBoxIcon.Hand;
                                    _nextDupHandlingStep = DeviceUpdatePackageHandlingSteps.Error;
                                }
                                break;
                            case DeviceUpdateStepType.RfidConfiguration:
                                DeviceUpdateStepRfidConfiguration dusRc = (DeviceUpdateStepRfidConfiguration)updStep;
                                waitDuration = 0;
                                timeout = 15000;
                                interval = 1000;
                                deviceDisconnectAwaited = dusRc.Reboot;
                                _log.Info("Updating device with " + nextStep + ": " + dusRc.Value);
                                _deviceUpdatePackageHandler.AddUpdateLogLine("Updating device with "
                                                                             + nextStep + ": " + dusRc.Value);
                                // Without an RFID reader the step fails only when the package
                                // marks the reader as mandatory; otherwise it is skipped as
                                // successful.
                                if (Device.HasRfidReader)
                                {
                                    // The string overload validates the file against the schema
                                    // and throws when it is invalid; that exception reaches
                                    // ExecDupStep, whose catch turns the next tick into Error.
                                    if (SetRfidConfig(dusRc.Value))
                                    {
                                        _nextDupHandlingStep = DeviceUpdatePackageHandlingSteps.Update;
                                        _dupExitCode = DupReturnCodes.DUP_SUCCESS;
                                    }
                                    else
                                    {
                                        _dupExitCode = DupReturnCodes.DUP_ERROR_RFID_CONFIG;
                                        _dupHandlingErrorMessage = "RFID config update failed";
                                        _dupHandlingErrorTitle = "Device udpate failed";
                                        _dupHandlingErrorIcon = MessageBoxIcon.Hand;
                                        _nextDupHandlingStep = DeviceUpdatePackageHandlingSteps.Error;
                                    }
                                }
                                else
                                {
                                    if (dusRc.RfidReaderMandatory)
                                    {
                                        _dupExitCode = DupReturnCodes.DUP_ERROR_NO_RFID;
                                        _dupHandlingErrorMessage = "No RFID reader found";
                                        _dupHandlingErrorTitle = "RFID reader required";
                                        _dupHandlingErrorIcon = MessageBoxIcon.Hand;
                                        _nextDupHandlingStep = DeviceUpdatePackageHandlingSteps.Error;
                                    }
                                    else
                                    {
                                        _log.Info("No RFID reader found. Skipping RFID configuration update.");
                                        _deviceUpdatePackageHandler.AddUpdateLogLine("Skipping RFID configuration update (no RFID reader found)");
                                        MainForm.SetStatusInfo("Skip RFID configuration update (no RFID reader found)");
                                        _nextDupHandlingStep = DeviceUpdatePackageHandlingSteps.Update;
                                        _dupExitCode = DupReturnCodes.DUP_SUCCESS;
                                    }
                                }
                                break;
                            case DeviceUpdateStepType.License:
                                DeviceUpdateStepLicense dusLi = (DeviceUpdateStepLicense)updStep;
                                waitDuration = 0;
                                timeout = 15000;
                                interval = 1000;
                                deviceDisconnectAwaited = dusLi.Reboot;
                                _log.Info("Updating device with " + nextStep + ": " + dusLi.Value);
                                _deviceUpdatePackageHandler.AddUpdateLogLine("Updating device with "
                                                                             + nextStep + ": " + dusLi.Value);
                                MainForm.SetStatusInfo("Set license");
                                string jsonString = string.Empty;
                                // The license file is read as text, unwrapped by Crypto and
                                // parsed; the step goes ahead only when one of the license's
                                // device serial numbers equals the connected device's SerialNo.
                                // The original file text, not the unwrapped form, is what
                                // SetLicense sends.
                                using (var file = File.OpenText(dusLi.Value))
                                {
                                    jsonString = file.ReadToEnd();
                                }
                                bool serialNumberCheckSuccess = false;
                                using (var crypto = new Crypto())
                                {
                                    var unwrappedJson = crypto.UnwrapJson(jsonString);
                                    using (License.License lic = new License.License())
                                    {
                                        lic.ParseJson(unwrappedJson);

                                        // Instance.Device is the shared controller's device, the
                                        // same as Device when this is the shared instance.
                                        if (lic.DeviceSerialNumbers.Any(sn => sn.Equals(Instance.Device.SerialNo)))
                                            serialNumberCheckSuccess = true;
                                    }
                                }
                                if (serialNumberCheckSuccess)
                                {
                                    var result = SetLicense(jsonString);
                                    if (result)
                                    {
                                        if (dusLi.Reboot)
                                        {
                                            Device.Reboot();
                                            Disconnect();
                                            _nextDupHandlingStep = DeviceUpdatePackageHandlingSteps.Reconnect;
                                        }
                                        else
                                        {
                                            _nextDupHandlingStep = DeviceUpdatePackageHandlingSteps.Update;
                                        }
                                        _dupExitCode = DupReturnCodes.DUP_SUCCESS;
                                    }
                                    else
                                    {
                                        _dupExitCode = DupReturnCodes.DUP_ERROR_LICENSE;
                                        _dupHandlingErrorMessage = "Seting license failed";
                                        _dupHandlingErrorTitle = "Device udpate failed";
                                        _dupHandlingErrorIcon = MessageBoxIcon.Hand;
                                        _nextDupHandlingStep = DeviceUpdatePackageHandlingSteps.Error;
                                    }
                                }
                                else
                                {
                                    // A license for other serial numbers is not an error: the step
                                    // is skipped with success and without a wait.
                                    deviceDisconnectAwaited = false;
                                    _log.Info("Device serial number missing. Skipping license.");
                                    _deviceUpdatePackageHandler.AddUpdateLogLine("Device serial number missing. Skipping license.");
                                    MainForm.SetStatusInfo("Device serial number missing. Skipping license.");
                                    Thread.Sleep(2000);
                                    // Skip license update, continue with next update step 
                                    _dupExitCode = DupReturnCodes.DUP_SUCCESS;
                                    _nextDupHandlingStep = DeviceUpdatePackageHandlingSteps.Update;
                                }
                                break;
                            default:
                                _dupExitCode = DupReturnCodes.DUP_ERROR;
                                _log.Error("Update element could not be determined (ElementNumber = "
                                           + _dupUpdateIndex + ")");
                                _deviceUpdatePackageHandler.AddUpdateLogLine(
                                 "Update element could not be determined! Error in .dup file");
                                _dupHandlingErrorMessage = "Update element could not be determined (ElementNumber = " + _dupUpdateIndex + ")";
                                _dupHandlingErrorTitle = "Device udpate failed";
                                _dupHandlingErrorIcon = MessageBoxIcon.Hand;
                                _nextDupHandlingStep = DeviceUpdatePackageHandlingSteps.Error;
                                break;
                        } // Switch (nextStep)
                    }
                }
                else
                {
                    // An undefined step is only logged; the next state stays Update, so the next
                    // tick moves on to the following step.
                    _log.Error("Undefined update element!");
                }
                // The wait is skipped when the step failed, so Error runs on the next tick without
                // delay.
                if (deviceDisconnectAwaited && _nextDupHandlingStep != DeviceUpdatePackageHandlingSteps.Error)
                {
                    DupDisconnectWait(waitDuration, interval, timeout);
                }
            }
            else
            {
                // All steps for this device are done; the run finishes rather than searching for
                // another device.
                _nextDupHandlingStep = DeviceUpdatePackageHandlingSteps.Finish;
            }
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Timer handler for one package step. It stops the timer, lets a pending async error
        /// message override the planned step, runs that step, and then either restarts the timer
        /// while the run is in progress or deletes the handler's package folder once it is over.
        /// </summary>
        private void ExecDupStep(object sender, ElapsedEventArgs e)
        {
            _dupTimer.Stop();
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
                _log.Debug("step = " + _nextDupHandlingStep);
            }
            try
            {
                // Text set by another thread or by an earlier exception takes precedence over the
                // step planned for this tick.
                if (AsyncDupHandlingErrorMessage != "")
                {
                    _dupHandlingErrorMessage = AsyncDupHandlingErrorMessage;
                    _dupHandlingErrorTitle = "Device update failed";
                    _dupHandlingErrorIcon = MessageBoxIcon.Hand;
                    _nextDupHandlingStep = DeviceUpdatePackageHandlingSteps.Error;
                }
                switch (_nextDupHandlingStep)
                {
                    case DeviceUpdatePackageHandlingSteps.Connect:
                        DupConnect();
                        break;
                    case DeviceUpdatePackageHandlingSteps.Update:
                        DupUpdate();
                        break;
                    case DeviceUpdatePackageHandlingSteps.Reconnect:
                        DupReconnect();
                        break;
                    case DeviceUpdatePackageHandlingSteps.Finish:
                        DupFinish();
                        break;
                    case DeviceUpdatePackageHandlingSteps.Error:
                        DupError();
                        break;
                }
                if (_log.IsDebugEnabled)
                {
                    _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod()));
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                // The next tick ends the run in its Error step.
                AsyncDupHandlingErrorMessage = ex.Message;
                // Listeners learn of the failure right away; the run itself ends on the next tick,
                // because the progress flag is still true and the timer restarts.
                if (UpdatePackageFinished != null)
                {
                    UpdatePackageFinished(this,
                                          new UpdateFinishedEventArgs(false));
                }
            }
            // Restarting only while in progress ends the chain of ticks after Finish or Error.
            if (DeviceUpdatePackageHandlingProgress)
            {
                _dupTimer.Start();
            }
            else
            {
                // Deletion runs on this thread after DupError or DupFinish return, including runs
                // where they called Application.Exit, since that call returns before this code.
                if (_deviceUpdatePackageHandler != null
                    && Directory.Exists(_deviceUpdatePackageHandler.PackageLocation))
                {
                    Directory.Delete(_deviceUpdatePackageHandler.PackageLocation, true);
                }
            }
        }
    }
}
