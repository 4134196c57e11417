/*
 * Drives one kind of scanner through the Calrefen.Scan runtime for the updater. It sets the
 * capability flags and fixed ids, connects and disconnects the device, reads firmware, module and
 * EEPROM details, and starts firmware updates and license writes. One static DevDevice and its
 * static lock objects are shared by every instance. The constructor hooks the runtime's state and
 * progress callbacks and starts a thread that loops over Runtime.HandleNextEvent. Connect and
 * disconnect block in Monitor.Wait until IconStateChanged pulses the matching lock. Firmware and
 * license work report progress and outcome through events: firmware callbacks are routed by
 * _deviceProgressType, and license work runs on a BackgroundWorker.
 */
using System;
using System.Reflection;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using Calrefen.Scan;
using log4net;
using DeviceUpdater.Controller;
using DeviceUpdater.Utils;
using Calrefen.TORMEREX.Utils.Utils;

namespace DeviceUpdater.Model.Device
{
    /// <summary>
    /// Device class for icon device handling.
    /// </summary>
    [CLSCompliant(false)]
    internal class IconDevice : CalrefenDevice
    {
        #region Attributes

        /// <summary>
        /// Tells IconProgress which events a runtime progress callback belongs to; with None,
        /// callbacks are not forwarded to any event.
        /// </summary>
        private enum IconProgressTypes { None = 0, FirmwareUpdate, BootloaderUpdate };
        /// <summary>
        /// ConnectDevice holds this lock for the whole connect sequence and waits on it for the
        /// Connected notice, which IconStateChanged pulses; being static, it pairs waits and pulses
        /// across all instances.
        /// </summary>
        private static readonly object _connectMutex = new object();
        /// <summary>
        /// DisconnectDevice waits on this after Close; IconStateChanged pulses it when the state
        /// becomes Disconnected.
        /// </summary>
        private static readonly object _disconnectMutex = new object();
        private static readonly log4net.ILog _log = LogManager.GetLogger(typeof(IconDevice));
        /// <summary>
        /// ConnectDevice waits on this after Open until IconStateChanged sees the state leave
        /// Disconnected or Blocked.
        /// </summary>
        private static readonly object _pluggedMutex = new object();
        /// <summary>
        /// A single device object for the whole process; each instance adds its own handlers to it,
        /// and DisposeDevice removes that instance's handlers.
        /// </summary>
        private static Calrefen.Scan.DevDevice _device = new Calrefen.Scan.DevDevice((string)null);
        /// <summary>
        /// Filled by GetDeviceInfo: runtime module properties here, device properties in
        /// _deviceProperties.
        /// </summary>
        private Dictionary _apiProperties;
        /// <summary>
        /// Set by SetFirmware before the update starts; IconProgress resets it to None once a
        /// result other than Running arrives.
        /// </summary>
        private IconProgressTypes _deviceProgressType;
        private Dictionary _deviceProperties;
        /// <summary>
        /// Runs PerformDeviceEvents until DisposeDevice clears _performDeviceEvents.
        /// </summary>
        private Thread _deviceThread;

        #endregion

        #region Events

        public override event System.EventHandler<UpdateFinishedEventArgs> BootloaderUpdateFinished;
        
        public override event System.EventHandler<UpdateProgressChangedEventArgs> BootloaderUpdateProgressChanged;
        
        public override event System.EventHandler<UpdateFinishedEventArgs> ConfigUpdateFinished;
        
        public override event System.EventHandler<UpdateProgressChangedEventArgs> ConfigUpdateProgressChanged;
        
        public override event System.EventHandler<UpdateFinishedEventArgs> FirmwareUpdateFinished;
        
        /// <summary>
        /// Raised by SetFirmware with 0 and then by IconProgress with the computed percentage while
        /// _deviceProgressType is FirmwareUpdate.
        /// </summary>
        public override event System.EventHandler<UpdateProgressChangedEventArgs> FirmwareUpdateProgressChanged;
        
        public override event System.EventHandler<UpdateFinishedEventArgs> LicenseSetFinished;

        /// <summary>
        /// Raised once by AsyncSetLicense with -1 before the store is attempted; LicenseSetFinished
        /// follows.
        /// </summary>
        public override event System.EventHandler<UpdateProgressChangedEventArgs> LicenseSetProgressChanged;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public IconDevice()
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
            }
            // Any failure in this block is logged and not rethrown, so a constructed instance may
            // lack its handlers or its event thread.
            try
            {
                // Runtime-wide module setting, written on every construction before the handlers
                // and the thread are set up.
                Runtime.Properties.SetValue("Module.VendorKey", "00000000-0000-0000-0000-000000000000");

                // Type and ids are fixed for this class and are not read from the device.
                _deviceType = CalrefenDeviceTypes.IconDevice;
                _vid = 0x1AC2;
                _pid = 0x0200;

                // init device with DeviceUpdater settings 
                _supportsConfigGet = false;
                // Each flag set false here matches members below that throw NotSupportedException,
                // such as GetConfig, SetBootloader, SetFont and the clock and display methods.
                _supportsConfigSet = false;
                _supportsFirmware = true;
                _supportsBootloader = false;
                _supportsEeprom = true;
                _supportsDisplay = false;
                _supportsFont = false;
                _supportsClock = false;
                _supportsScrMaintenance = false;
                _hasSerialNumber = true;
                _supportsReboot = true;
                _supportsLicense = true;

                //register event handling for icon devices
                _device.OnStateChanged += IconStateChanged;
                // Both handlers stay attached to the shared device until DisposeDevice removes
                // them.
                _device.OnProgress += IconProgress;

                //create thread for doing icon device event handling
                _deviceThread = new Thread(PerformDeviceEvents);
                _deviceThread.Name = "IconDeviceEventThread";
                // IsBackground is left false, so this thread ends only when PerformDeviceEvents
                // leaves its loop.
                _deviceThread.Start();
            }
            catch (Exception exc)
            {
                _log.Error(exc);
            }

            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod()));
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Set license of icon device.
        /// </summary>
        /// <param name="license">License code string.</param>
        /// <returns>Boolean representing success of set action.</returns>
        public override bool SetLicense(string license)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("license", license));
            }

            bool returnValue = false;
            try
            {
                // A new worker is created for each call and replaces the previous reference. Its
                // completion handler unhooks and disposes the worker that finished.
                _asyncWorker = new BackgroundWorker();
                _asyncWorker.DoWork += AsyncSetLicense;
                _asyncWorker.RunWorkerCompleted += AsyncWorker_RunWorkerCompleted;
                _asyncWorker.RunWorkerAsync(license);
                // True means the worker was started, not that the license was stored; the outcome
                // arrives later through LicenseSetFinished.
                returnValue = true;
            }
            catch (Exception exc)
            {
                _log.Error(exc);
            }

            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod(), returnValue));
            }

            return returnValue;
        }

        public override void ClearDisplayImage(int page, int pos)
        {
            //not supported
            throw new NotSupportedException();
        }

        /// <summary>
        /// Unlike most unsupported members, this returns BuzzerVolume.None instead of throwing.
        /// </summary>
        public override BuzzerVolume GetBuzzerVolume()
        {
            //not supported
            return BuzzerVolume.None;
        }

        public override byte[] GetConfig()
        {
            //not supported
            throw new NotSupportedException();
        }

        public override DateTime GetDeviceClock()
        {
            //not supported
            throw new NotSupportedException();
        }

        /// <summary>
        /// Reads actual device information.
        /// </summary>
        public override void GetDeviceInfo()
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
            }
            try
            {
                //read information from attached device
                _apiProperties = Runtime.Properties;
                // Both property collections are kept in fields, and the values below are read from
                // them by key.
                _deviceProperties = _device.Properties;

                //  get firmware info
                string FCompileDate = _deviceProperties.GetValue("Firmware.CompileDate");
                string FCompileTime = _deviceProperties.GetValue("Firmware.CompileTime");
                string FFirmwareVersion = _deviceProperties.GetValue("Firmware.FirmwareVersion");
                // The version is split at its first dot, e.g. "2.17" gives major "2" and minor
                // "17"; a version without a dot makes IndexOf return -1 and Substring throw, the
                // catch logs it, and the fields below keep their earlier values.
                _firmwareMajor = FFirmwareVersion.Substring(0, FFirmwareVersion.IndexOf("."));
                _firmwareMinor = FFirmwareVersion.Substring(FFirmwareVersion.IndexOf(".") + 1);
                // The Hex fields get the same strings unchanged; no conversion happens here.
                _firmwareMajorHex = _firmwareMajor;
                _firmwareMinorHex = _firmwareMinor;
                // Date and time are joined with one space, in whatever format the device reports
                // them.
                _firmwareCompileDateTime = FCompileDate + " " + FCompileTime;

                // get dll info
                string ACompileDate = _apiProperties.GetValue("Module.CompileDate");
                string ACompileTime = _apiProperties.GetValue("Module.CompileTime");
                string AFileVersion = _apiProperties.GetValue("Module.FileVersion");
                _api = "CalrefenScanApi";
                _apiMajor = AFileVersion.Substring(0, AFileVersion.IndexOf("."));
                _apiMinor = AFileVersion.Substring(AFileVersion.IndexOf(".") + 1);
                _apiCompileDateTime = ACompileDate + " " + ACompileTime;

                // get eeprom info
                System.Text.ASCIIEncoding encoding = new System.Text.ASCIIEncoding();
                // get serial number
                byte[] EepromSerialNo = this.GetKeyValue(EepromKeys.SerialNo);
                // GetKeyValue returns an empty array when the read fails, so a failed read leaves
                // an empty serial number instead of throwing.
                _serialNo = encoding.GetString(EepromSerialNo);
                // get product id
                byte[] EepromProdId = this.GetKeyValue(EepromKeys.ProdId);
                _prodId = encoding.GetString(EepromProdId);
                // get pcb rev.
                byte[] EepromPcbRev = this.GetKeyValue(EepromKeys.PcbRev);
                // Only a 3-byte value is decoded: the first byte is skipped and the other two form
                // "x.y", e.g. {0x01, 0x02, 0x05} gives "2.5"; any other length, including the
                // empty array from a failed read, gives "".
                if (EepromPcbRev.Length == 3)
                {
                    _pcbRev = EepromPcbRev[1].ToString();
                    _pcbRev += ".";
                    _pcbRev += EepromPcbRev[2].ToString();
                }
                else
                {
                    _pcbRev = "";
                }
            }
            catch (Exception exc)
            {
                _log.Error(exc);
            }
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Get value of eeprom key.
        /// </summary>
        /// <param name="key">Param for querying eeprom value, type is EepromKeys.</param>
        public override byte[] GetKeyValue(EepromKeys key)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("key", key));
            }

            // Starts as an empty array, so a failed read returns zero bytes rather than null, and
            // the exception is logged only as a warning.
            byte[] returnValue = new byte[0];
            try
            {
                // The EepromKeys value is passed to the runtime as a ushort.
                returnValue = _device.EepromGet((ushort)key);
            }
            catch (Exception exc)
            {
                _log.Warn(exc);
            }

            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod(), returnValue));
            }

            return returnValue;
        }

        /// <summary>
        /// Get the device license guids.
        /// </summary>
        /// <returns>Array of license guids</returns>
        public override Guid[] GetLicenseGuids()
        {
            // There is no try/catch here, so exceptions from the runtime reach the caller.
            return _device.License.Guids;
        }

        /// <summary>
        /// Reboot icon device.
        /// </summary>
        /// <returns>Boolean representing success of action.</returns>
        public override bool Reboot()
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
            }

            bool returnValue = false;
            try
            {
                // Reboot reports no result code, so a call that returns counts as success.
                _device.Reboot();
                returnValue = true;
            }
            catch (Exception exc)
            {
                _log.Error(exc);
            }

            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod(), returnValue));
            }

            return returnValue;
        }

        public override void SetBootloader(byte[] bootloaderData)
        {
            //not supported
            throw new NotSupportedException();
        }

        public override void SetBuzzerVolume(BuzzerVolume buzzerVolume)
        {
            //not supported
            throw new NotSupportedException();
        }

        public override void SetConfig(byte[] configData)
        {
            //not supported
            throw new NotSupportedException();
        }

        public override void SetDeviceClock(DateTime deviceClockDateTime)
        {
            //not supported
            throw new NotSupportedException();
        }

        /// <summary>
        /// Set a firmware of icon device.
        /// </summary>
        /// <param name="firmwareData">Firmware data, that should be written to device.</param>
        public override void SetFirmware(byte[] firmwareData)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("FirmwareData", firmwareData));
            }
            
            try
            {
                // Must be set before UpdateFirmware starts, because IconProgress forwards
                // callbacks by this value; callbacks that arrive while it is None are not
                // reported.
                _deviceProgressType = IconProgressTypes.FirmwareUpdate;
                //show the bar for the user
                if (FirmwareUpdateProgressChanged != null) FirmwareUpdateProgressChanged.Invoke(this, new UpdateProgressChangedEventArgs(0));
                
                // No result is returned here; completion and success come from
                // FirmwareUpdateFinished, which IconProgress raises.
                _device.UpdateFirmware(firmwareData);
            }
            catch (Exception exc)
            {
                _log.Error(exc);
            }

            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod()));
            }
        }

        public override bool SetFont(byte[] fontData)
        {
            //not supported
            throw new NotSupportedException();
        }

        /// <summary>
        /// Show license of icon device.
        /// </summary>
        /// <param name="guid">Guid of license item.</param>
        /// <returns>String representing license code of device.</returns>
        public override string ShowLicense(Guid guid)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("guid", guid));
            }

            // Stays null when the runtime call throws, so callers get null for a failed lookup.
            string returnValue = null;
            try
            {
                returnValue = _device.License.Retrieve(guid);
            }
            catch (Exception exc)
            {
                _log.Error(exc);
            }

            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod(), returnValue));
            }

            return returnValue;
        }

        public override bool StoreDisplayImage(System.Drawing.Bitmap displayImage, int page, int pos)
        {
            //not supported
            throw new NotSupportedException();
        }

        public override void SwitchScrMode(bool maintenance)
        {
            //not supported
            throw new NotSupportedException();
        }

        public override void UseDisplayImage(int page, int pos)
        {
            //not supported
            throw new NotSupportedException();
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Connects icon device.
        /// </summary>
        /// <returns>Boolean representing success of connection.</returns>
        protected override bool ConnectDevice()
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
            }

            bool returnValue = false;
            try
            {
                //check the current state
                if (_device.State != CommState.Connected)
                {
                    // The state is checked again inside the lock because another caller may have
                    // finished connecting while this one waited for the lock.
                    lock (_connectMutex)
                    {
                        // A device already in Plugged skips Open and the plug wait and goes
                        // straight to the prompt.
                        if (_device.State != CommState.Connected && _device.State != CommState.Plugged)
                        {
                            // do the connection stuff
                            lock (_pluggedMutex)
                            {
                                // With 0x0000000F, Convert.ToString(15, 16) yields "f", so the
                                // property is set to "0xf".
                                uint FFlags = 0x0000000F;

                                // set the connection flags
                                _device.Properties["Settings.OpenFlags"] = "0x" + Convert.ToString(FFlags, 16);
                                // Open is issued while _pluggedMutex is held, and IconStateChanged
                                // needs that lock to pulse, so the plug notice cannot fire before
                                // Wait is entered.
                                _device.Open();
                                // Wait releases _pluggedMutex while blocking for up to 5 s; it
                                // returns false on timeout and true once IconStateChanged pulses
                                // for a move out of Disconnected or Blocked.
                                returnValue = System.Threading.Monitor.Wait(_pluggedMutex, 5000);
                            }
                        }
                        else
                        {
                            //device is plugged already
                            returnValue = true;
                        }

                        if (returnValue)
                        {
                            // The prompt is skipped while package handling is running or when the
                            // execution mode is not Normal, so those flows connect without user
                            // input; otherwise only a Yes answer continues.
                            if (MainController.Instance.DeviceUpdatePackageHandlingProgress
                                || MainController.Instance.ExecutionMode != ExecModes.Normal
                                || MainController.Instance.GuiMessage(
                                    @"CALREFEN Icon device detected." + "\r\n\r\n" +
                                    @"Icon device type represents following CALREFEN devices:" + "\r\n\r\n" +
                                    @"-ICON Scanner" + "\r\n\r\n" +
                                    @"Connect to device? " + "\r\n\r\n" +
                                    @"Yes = connect to device" + "\r\n" +
                                    @"No = continue searching devices",
                                    @"Icon device detected", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                            {
                                // Waits up to 30 s for the Connected notice. _connectMutex is
                                // still held from the lock above, so IconStateChanged blocks on it
                                // until this Wait releases it and only then pulses; a Connected
                                // notice that arrives during the prompt is therefore not missed.
                                returnValue = System.Threading.Monitor.Wait(_connectMutex, 30000);
                                if (returnValue)
                                {
                                    _log.Debug(_deviceType + " device connected. Receiving device information...");

                                    //  get all device info
                                    this.GetDeviceInfo();

                                    //  init device with DeviceUpdater settings
                                    this.InitDevice();

                                    _connected = true;
                                }
                            }
                            else
                            {
                                // Answering No closes the device so the search can continue, and
                                // the connect reports failure.
                                returnValue = false;
                                _device.Close();
                                _connected = false;
                            }
                        }
                        else
                        {
                            // Reached only when the 5 s plug wait times out; a timeout of the 30 s
                            // connect wait returns false without this log entry.
                            _log.Error(@"Timeout on connecting device " + _deviceType);
                            _connected = false;
                        }
                    }
                }
                else
                {
                    //device is connected already
                    _connected = true;
                }
            }
            catch (Exception exc)
            {
                _log.Error(exc);
            }

            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod(), returnValue));
            }

            return returnValue;
        }

        /// <summary>
        /// Disonnects icon device.
        /// </summary>
        /// <returns>Boolean representing success of disconnection.</returns>
        protected override bool DisconnectDevice()
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
            }

            bool returnValue = false;
            try
            {
                // An already disconnected device counts as success without calling Close.
                if (_device.State == CommState.Disconnected)
                {
                    returnValue = true;
                }
                else
                {
                    // try to disconnect device here
                    lock (_disconnectMutex)
                    {
                        // Close runs while _disconnectMutex is held, so the Disconnected pulse
                        // from IconStateChanged can only happen after Wait has released the lock.
                        _device.Close();
                        // Blocks for up to 10 s; false means no Disconnected notice arrived in
                        // that time.
                        returnValue = System.Threading.Monitor.Wait(_disconnectMutex, 10000);
                    }
                    if (!returnValue)
                    {
                        _log.Error(@"Timeout on disconnecting device " + _deviceType);
                    }
                }
                // After a timeout, _connected stays true.
                _connected = !returnValue;
            }
            catch (Exception exc)
            {
                _log.Error(exc);
            }

            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod(), returnValue));
            }

            return returnValue;
        }

        /// <summary>
        /// Disposes the device.
        /// </summary>
        protected override void DisposeDevice()
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
            }

            // disable events; the scan runtime's device is shared by every instance
            _performDeviceEvents = false;
            // Only this instance's handlers are removed; handlers other instances added to the
            // shared device stay attached.
            _device.OnStateChanged -= IconStateChanged;
            _device.OnProgress -= IconProgress;
            // Close is called whatever the current state, and there is no wait here for the
            // Disconnected notice.
            _device.Close();

            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Init connected icon device.
        /// </summary>
        protected void InitDevice()
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
            }
            // Failures are only logged; ConnectDevice still marks the device connected afterwards.
            try
            {
                //default NoInitTimeout is 10 seconds, so the device is "sleeping" in an update for 10 seconds
                //now no timeout, so no sleep
                _device.Properties.SetValue("Settings.NoInitTimeout", "0");

                //disable stream params
                _device.Properties.SetValue("Settings.Stream.Enabled", "0");
            }
            catch (Exception exc)
            {
                _log.Error(exc);
            }
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod()));
            }
        }

        #endregion Overrides

        #region Event Handling

        /// <summary>
        /// Call back function  for icon # api, sends icon progress.
        /// </summary>
        /// <param name="CurrentStep">Actual step of ongoing procedure.</param>
        /// <param name="MaximumStep">Total steps of ongoing procedure.</param>
        /// <param name="Result">Result of ongoing procedure.</param>
        private void IconProgress(int CurrentStep, int MaximumStep, Calrefen.Scan.Result Result)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("CurrentStep", CurrentStep));
                _log.Debug(LogUtils.GetParamLog("MaximumStep", MaximumStep));
                _log.Debug(LogUtils.GetParamLog("Result", Result));
            }
            bool FirmwareUpdateSuccess = false;
            int ProgressPercentage = 0;

            try
            {
                // Only Result.Success counts as success; any other final result is reported as
                // failure.
                FirmwareUpdateSuccess = (Result == Calrefen.Scan.Result.Success);
                // The float cast keeps integer division from truncating to 0: 30 of 120 steps
                // gives 0.25 * 100 = 25, and the int cast drops fractions, so 1 of 3 gives 33.
                ProgressPercentage = (int)((float)CurrentStep / MaximumStep * 100);

                //trigger progress on attached operation
                switch (_deviceProgressType)
                {
                    case IconProgressTypes.FirmwareUpdate:
                        if (FirmwareUpdateProgressChanged != null)
                        {
                            this.FirmwareUpdateProgressChanged.Invoke(this, new UpdateProgressChangedEventArgs(ProgressPercentage));
                        }
                        break;

                    default:
                        break;
                }
                // Every result other than Running ends the operation: Finished is raised once and
                // the type is reset to None, so later callbacks no longer reach the firmware
                // events.
                if (Result != Calrefen.Scan.Result.Running)
                {
                    //trigger finished on attached operation
                    switch (_deviceProgressType)
                    {
                        case IconProgressTypes.FirmwareUpdate:
                            if (FirmwareUpdateFinished != null)
                            {
                                this.FirmwareUpdateFinished.Invoke(this, new UpdateFinishedEventArgs(FirmwareUpdateSuccess));
                            }
                            break;

                        default:
                            break;
                    }
                    _deviceProgressType = IconProgressTypes.None;
                }
            }
            catch (Exception exc)
            {
                _log.Error(exc);
            }

            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Call back function  for icon # api, sends icon device state changes.
        /// </summary>
        /// <param name="State">Actual state of device.</param>
        private void IconStateChanged(CommState State)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("State", State));
            }
            try
            {
                //check last state (was it plugged in non initialized state)
                if ((_lastConnectionState == CommState.Disconnected) || (_lastConnectionState == CommState.Blocked))
                {
                    // Pulses only on a move from Disconnected or Blocked into another state, e.g.
                    // Disconnected to Plugged or to Connected, which is what ConnectDevice's plug
                    // wait needs; a move from Plugged to Connected does not pulse here.
                    if ((State != CommState.Blocked) && (State != CommState.Disconnected))
                    {
                        lock (_pluggedMutex)
                        {
                            System.Threading.Monitor.Pulse(_pluggedMutex);
                        }
                    }
                }

                // Monitor does not store a pulse that has no waiter, so these pulses only wake a
                // Wait that is already in progress.
                switch (State)
                {
                    case CommState.Disconnected:
                        lock (_disconnectMutex)
                        {
                            System.Threading.Monitor.Pulse(_disconnectMutex);
                        }
                        break;

                    case CommState.Connected:
                        lock (_connectMutex)
                        {
                            System.Threading.Monitor.Pulse(_connectMutex);
                        }
                        break;

                    case CommState.Plugged:
                        break;

                    case CommState.Blocked:
                        break;

                    default:
                        break;
                }
            }
            catch (Exception exc)
            {
                _log.Error(exc);
            }
            finally
            {
                // Recorded in finally so the next call compares against this state even when the
                // pulsing threw.
                _lastConnectionState = State;
            }

            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Starts as Disconnected, so the first notice that is neither Disconnected nor Blocked
        /// pulses the plug wait.
        /// </summary>
        private CommState _lastConnectionState = CommState.Disconnected;
        /// <summary>
        /// Cleared only by DisposeDevice and read by the event thread on each pass of its loop.
        /// </summary>
        private bool _performDeviceEvents = true;

        /// <summary>
        /// Thread for icon device events (plug / unplug, progress events).
        /// </summary>
        private void PerformDeviceEvents()
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
            }
            try
            {
                // The flag is checked between calls, so the loop ends only after the
                // HandleNextEvent call in progress returns; an exception also ends the thread
                // after it is logged.
                while (_performDeviceEvents)
                {
                    Runtime.HandleNextEvent(0);
                }
            }
            catch (Exception exc)
            {
                _log.Error(exc);
            }
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod()));
            }
        }

        #endregion Event Handling

        #region Async Process Handling

        /// <summary>
        /// Async handler for setting license.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AsyncSetLicense(object sender, DoWorkEventArgs e)
        {
            // Runs on a thread-pool thread through BackgroundWorker, so both license events are
            // raised on that thread and not on the UI thread.
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("sender", sender));
                _log.Debug(LogUtils.GetParamLog("e", e));
            }
            try
            {
                // A null argument throws here; the catch logs it and neither license event is
                // raised.
                string license = e.Argument.ToString();
                // Reports -1 instead of a percentage, since Store gives no step count.
                if (LicenseSetProgressChanged != null) this.LicenseSetProgressChanged.Invoke(this, new UpdateProgressChangedEventArgs(-1));

                bool success = false;
                // Any exception from Store is swallowed and reaches callers only as a false
                // success in LicenseSetFinished.
                try
                {
                    _device.License.Store(license);
                    success = true;
                }
                catch
                {
                }
                if (LicenseSetFinished != null) this.LicenseSetFinished.Invoke(this, new UpdateFinishedEventArgs(success));
            }
            catch (Exception exc)
            {
                _log.Error(exc);
            }
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod()));
            }
        }

        private void AsyncWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The finished worker is the sender; _asyncWorker may already hold a newer one.
            BackgroundWorker worker = (BackgroundWorker)sender;
            worker.DoWork -= this.AsyncSetLicense;
            worker.RunWorkerCompleted -= this.AsyncWorker_RunWorkerCompleted;
            // Both handlers are removed before Dispose, so the finished worker keeps no delegates
            // that point back to this instance.
            worker.Dispose();
        }
        
        #endregion Async Process Handling
    }
}
