/*
 * Identifies and updates a smart card reader. Identification and device info go over PC/SC, and
 * new configuration or firmware files are written to a USB mass-storage drive that the reader
 * exposes. ConnectDevice opens a WinSCard context, finds the reader by exact name, and may ask the
 * user before connecting; it then reads version and EEPROM fields with command arrays built by
 * CalrefenApdu and sent through SendAndReceive, which throws unless the response ends in status
 * "9000". SetConfig and SetFirmware start a BackgroundWorker. The worker switches the reader into
 * drive mode, swaps a fixed-name file, waits for the drive to return, checks a status file and
 * raises progress and finished events. The _connection field moves from Disconnected to Pcsc to
 * UsbDrive, and the switch to drive mode happens only from Pcsc.
 */
namespace DeviceUpdater.Model.Device
{
    using DeviceUpdater.Controller;
    using DeviceUpdater.Utils;
    using Calrefen.TORMEREX.Utils.Utils;
    using log4net;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;

    /// <summary>
    /// Most capabilities the base class asks about are switched off in the constructor, and the
    /// matching overrides below throw NotImplementedException. Reboot is the exception: it is
    /// reported as unsupported yet returns true.
    /// </summary>
    internal class CalrefenSmartCardReaderDevice : CalrefenDevice
    {
        /// <summary>
        /// Compared against the status word as upper-case hex without separators: bytes 0x90,0x00
        /// become "90-00" from BitConverter.ToString and then "9000" once dashes are removed.
        /// </summary>
        private const string PCSC_SW_SUCCESS = "9000";

        /// <summary>
        /// Fixed file names and volume label on the drive the reader exposes after the maintenance
        /// command; the label must match DriveInfo.VolumeLabel exactly.
        /// </summary>
        private const string UsbDriveConfigurationFileName = "DRP_00.DAT";
        /// <summary>
        /// A status file is recognised by this prefix followed by one decimal digit, where 0 means
        /// success; see the checks in the async workers.
        /// </summary>
        private const string UsbDriveConfigurationStatusFilePrefix = "DRPSTA_";
        private const string UsbDriveFirmwareFileName = "CRP_00.BIN";
        private const string UsbDriveFirmwareStatusFilePrefix = "CRPSTA_";
        private const string UsbDriveName = "CALREFEN_SC_R";

        private static readonly ILog _log = LogManager.GetLogger(typeof(CalrefenSmartCardReaderDevice));

        /// <summary>
        /// Must equal one entry returned by WinSCard.ListReaders exactly, because array Contains
        /// uses plain string equality.
        /// </summary>
        private readonly string _readerName = "CALREFEN GmbH SmartCard Reader 0";

        public override event EventHandler<UpdateFinishedEventArgs> BootloaderUpdateFinished;
        public override event EventHandler<UpdateProgressChangedEventArgs> BootloaderUpdateProgressChanged;
        public override event EventHandler<UpdateFinishedEventArgs> ConfigUpdateFinished;
        public override event EventHandler<UpdateProgressChangedEventArgs> ConfigUpdateProgressChanged;
        public override event EventHandler<UpdateFinishedEventArgs> FirmwareUpdateFinished;
        public override event EventHandler<UpdateProgressChangedEventArgs> FirmwareUpdateProgressChanged;
        public override event EventHandler<UpdateFinishedEventArgs> LicenseSetFinished;
        public override event EventHandler<UpdateProgressChangedEventArgs> LicenseSetProgressChanged;

        /// <summary>
        /// Guards which channel is live: GetDeviceInfo acts only in Pcsc, and SwitchToUsbDriveMode
        /// acts only in Pcsc and then leaves it at UsbDrive.
        /// </summary>
        private ConnectionTypes _connection = ConnectionTypes.Disconnected;
        /// <summary>
        /// Created by ConnectDevice on every connection attempt; the reader handle below comes from
        /// it and is cleared on disconnect.
        /// </summary>
        private IntPtr _contextHandle;
        private IntPtr _readerHandle;
        /// <summary>
        /// Root path of the reader's drive as returned by DriveInfo.Name, e.g. "E:\"; it is null if
        /// the labelled drive could not be found, and Path.Combine with null then throws inside the
        /// worker.
        /// </summary>
        private string _usbDriveLetter;

        /// <summary>
        /// Sets the identity (USB vendor and product IDs) and capability flags the rest of the
        /// updater reads; any exception is only logged, leaving later fields at their defaults.
        /// </summary>
        public CalrefenSmartCardReaderDevice()
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(System.Reflection.MethodInfo.GetCurrentMethod()));
            }

            try
            {
                _deviceType = CalrefenDeviceTypes.CalrefenSmartCardReaderDevice;
                _vid = 0x1AC2;
                _pid = 0x0300;

                // Config can be written but not read back, and firmware and EEPROM are supported;
                // both file extensions are "bin".
                _supportsConfigGet = false;
                _supportsConfigSet = true;
                _supportsFirmware = true;
                _supportsBootloader = false;
                _supportsEeprom = true;
                _supportsDisplay = false;
                _supportsFont = false;
                _supportsClock = false;
                _hasSerialNumber = false;
                _canValidateConfigurationFile = false;
                _supportsReboot = false;
                _supportsLicense = false;

                _firmwareFileExtension = "bin";
                _configFileExtension = "bin";
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(System.Reflection.MethodInfo.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Answers None rather than throwing, so the volume can be queried even though
        /// SetBuzzerVolume is not implemented.
        /// </summary>
        public override BuzzerVolume GetBuzzerVolume()
        {
            return BuzzerVolume.None;
        }

        /// <summary>
        /// Does nothing unless the connection is PC/SC. Otherwise three command arrays return ASCII
        /// text with NUL bytes removed, and three EEPROM keys fill serial number, product ID and
        /// PCB revision. Any exception stops the sequence and is only logged, so fields not yet
        /// reached keep their previous values.
        /// </summary>
        public override void GetDeviceInfo()
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(System.Reflection.MethodInfo.GetCurrentMethod()));
            }

            try
            {
                if (_connection == ConnectionTypes.Pcsc)
                {
                    string fwCompileDate = "";
                    string fwCompileTime = "";
                    string fwVersion = "";

                    SendAndReceive(CalrefenApdu.GetFirmwareVersion(), out byte[] versionRaw);
                    fwVersion = new ASCIIEncoding().GetString(versionRaw).Replace("\0", "");
                    
                    SendAndReceive(CalrefenApdu.GetFirmwareCompileDate(), out byte[] compileDateRaw);
                    fwCompileDate = new ASCIIEncoding().GetString(compileDateRaw).Replace("\0", "");

                    SendAndReceive(CalrefenApdu.GetFirmwareCompileTime(), out byte[] compileTimeRaw);
                    fwCompileTime = new ASCIIEncoding().GetString(compileTimeRaw).Replace("\0", "");

                    // The version splits at the first dot: "2.17" gives major "2" and minor "17".
                    // Without a dot IndexOf returns -1 and Substring throws, which skips every
                    // field after this line.
                    _firmwareMajor = fwVersion.Substring(0, fwVersion.IndexOf("."));
                    _firmwareMinor = fwVersion.Substring(fwVersion.IndexOf(".") + 1);
                    // The hex fields receive the same text as the decimal ones; no conversion
                    // happens.
                    _firmwareMajorHex = _firmwareMajor;
                    _firmwareMinorHex = _firmwareMinor;
                    _firmwareCompileDateTime = fwCompileDate + " " + fwCompileTime;

                    // The device reports no separate API version, so those fields are cleared.
                    _api = "";
                    _apiMajor = "";
                    _apiMinor = "";
                    _apiCompileDateTime = "";

                    // get contactless reader serial no
                    ASCIIEncoding encoding = new ASCIIEncoding();

                    // Unlike the firmware strings, these EEPROM values are decoded without
                    // stripping NUL bytes; an empty array from GetKeyValue yields an empty string.
                    byte[] serialNoRaw = GetKeyValue(EepromKeys.SerialNo);
                    _serialNo = encoding.GetString(serialNoRaw);

                    byte[] prodIdRaw = GetKeyValue(EepromKeys.ProdId);
                    _prodId = encoding.GetString(prodIdRaw);

                    byte[] pcbRevRaw = GetKeyValue(EepromKeys.PcbRev);
                    // Only a three-byte value is used, skipping its first byte: {x, 3, 1} gives
                    // "3.1". Any other length leaves the revision empty.
                    if (pcbRevRaw.Length == 3)
                    {
                        _pcbRev = pcbRevRaw[1].ToString();
                        _pcbRev += ".";
                        _pcbRev += pcbRevRaw[2].ToString();
                    }
                    else
                    {
                        _pcbRev = "";
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(System.Reflection.MethodInfo.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Builds the same ten-byte command as CalrefenApdu.GetKeyValue: five fixed bytes, the key
        /// as a four-byte int in machine byte order, then 1. If the Control call throws, an empty
        /// array is returned. On a bad status word the out parameter has already received the
        /// response data before ThrowOnError throws, so the caller gets those bytes rather than an
        /// empty array. Errors are logged as warnings only.
        /// </summary>
        public override byte[] GetKeyValue(EepromKeys key)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(System.Reflection.MethodInfo.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("key", key));
            }
            byte[] result = new byte[0];

            try
            {
                List<byte> getEepromValueByKeyCommand = new List<byte>();

                getEepromValueByKeyCommand.AddRange(new byte[] { 255, 104, 0, 19, 2 });
                getEepromValueByKeyCommand.AddRange(BitConverter.GetBytes((int)key));
                getEepromValueByKeyCommand.Add(1);

                SendAndReceive(getEepromValueByKeyCommand.ToArray(), out result);
            }
            catch (Exception ex)
            {
                _log.Warn(ex);
            }

            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(System.Reflection.MethodInfo.GetCurrentMethod(), result));
            }
            return result;
        }

        /// <summary>
        /// Sends nothing to the device and always reports success.
        /// </summary>
        public override bool Reboot()
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(System.Reflection.MethodInfo.GetCurrentMethod()));
            }

            bool result = true;

            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(System.Reflection.MethodInfo.GetCurrentMethod(), result));
            }
            return result;
        }

        /// <summary>
        /// Returns at once. The outcome arrives later through ConfigUpdateProgressChanged and
        /// ConfigUpdateFinished, both raised from DoWork on a thread-pool thread, so handlers that
        /// touch controls must marshal to the UI thread.
        /// </summary>
        public override void SetConfig(byte[] configData)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(System.Reflection.MethodInfo.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("configData", configData));
            }
            // Each call creates a fresh worker and overwrites _asyncWorker; cleanup uses the
            // completed worker passed as sender, so an older worker is still released.
            _asyncWorker = new BackgroundWorker();
            _asyncWorker.DoWork += new DoWorkEventHandler(AsyncSetConfig);
            _asyncWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(AsyncWorker_RunWorkerCompleted);
            _asyncWorker.RunWorkerAsync(configData);

            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(System.Reflection.MethodInfo.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Same pattern as SetConfig; results come through the FirmwareUpdate events, raised on the
        /// worker thread.
        /// </summary>
        public override void SetFirmware(byte[] firmwareData)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(System.Reflection.MethodInfo.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("firmwareData", firmwareData));
            }
            _asyncWorker = new BackgroundWorker();
            _asyncWorker.DoWork += new DoWorkEventHandler(AsyncSetFirmware);
            _asyncWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(AsyncWorker_RunWorkerCompleted);
            _asyncWorker.RunWorkerAsync(firmwareData);

            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(System.Reflection.MethodInfo.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// This and the following overrides down to UseDisplayImage are operations this reader does
        /// not offer; each one throws NotImplementedException.
        /// </summary>
        public override void ClearDisplayImage(int page, int pos)
        {
            throw new NotImplementedException();
        }

        public override byte[] GetConfig()
        {
            throw new NotImplementedException();
        }

        public override DateTime GetDeviceClock()
        {
            throw new NotImplementedException();
        }

        public override Guid[] GetLicenseGuids()
        {
            throw new NotImplementedException();
        }

        public override void SetBootloader(byte[] bootloaderData)
        {
            throw new NotImplementedException();
        }

        public override void SetBuzzerVolume(BuzzerVolume buzzerVolume)
        {
            throw new NotImplementedException();
        }

        public override void SetDeviceClock(DateTime deviceClockDateTime)
        {
            throw new NotImplementedException();
        }

        public override bool SetFont(byte[] fontData)
        {
            throw new NotImplementedException();
        }

        public override bool SetLicense(string license)
        {
            throw new NotImplementedException();
        }

        public override string ShowLicense(Guid guid)
        {
            throw new NotImplementedException();
        }

        public override bool StoreDisplayImage(System.Drawing.Bitmap displayImage, int page, int pos)
        {
            throw new NotImplementedException();
        }

        public override void SwitchScrMode(bool maintenance)
        {
            throw new NotImplementedException();
        }

        public override void UseDisplayImage(int page, int pos)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns the _connected flag, which this method only ever sets to true; a missing reader,
        /// a declined prompt or any WinSCard exception leaves it as it was. The prompt is skipped,
        /// and the device taken, while an update package is being processed or when the execution
        /// mode is not Normal.
        /// </summary>
        protected override bool ConnectDevice()
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(System.Reflection.MethodInfo.GetCurrentMethod()));
            }

            bool result = false;

            try
            {
                _contextHandle = WinSCard.EstablishContext();
                string[] readers = WinSCard.ListReaders(_contextHandle);

                if (readers.Contains(_readerName))
                {
                    // Ask user if this is the device to use.
                    if (MainController.Instance.DeviceUpdatePackageHandlingProgress || MainController.Instance.ExecutionMode != ExecModes.Normal || MainController.Instance.GuiMessage("CALREFEN SmartCard reader device detected.\r\n\r\nSmartCard reader device type represents following CALREFEN devices:\r\n\r\n-Contact SmartCard reader\r\n-Contactless Smartcard reader\r\n\r\nConnect to device? \r\n\r\nYes = connect to device\r\nNo = continue searching devices", "SmartCard reader device detected", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        // Connection type is set to Pcsc before GetDeviceInfo because that method
                        // does nothing in any other state. GetDeviceInfo catches its own errors,
                        // so a failed info read still counts as connected.
                        _readerHandle = WinSCard.Connect(_contextHandle, _readerName);
                        _connection = ConnectionTypes.Pcsc;

                        GetDeviceInfo();
                        
                        _connected = true;
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            result = _connected;

            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(System.Reflection.MethodInfo.GetCurrentMethod(), result));
            }
            return result;
        }

        protected override bool DisconnectDevice()
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(System.Reflection.MethodInfo.GetCurrentMethod()));
            }

            bool result = false;

            try
            {
                // Only the reader handle is released here. If Disconnect throws, the state fields
                // stay unchanged and the method returns false.
                WinSCard.Disconnect(_readerHandle);
                _readerHandle = IntPtr.Zero;

                _connected = false;
                _connection = ConnectionTypes.Disconnected;

                result = !_connected;
            }
            catch (Exception ex)
                {
                _log.Error(ex);
            }

            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(System.Reflection.MethodInfo.GetCurrentMethod(), result));
            }
            return result;
        }

        /// <summary>
        /// Holds no resources of its own to release; only logs entry and exit.
        /// </summary>
        protected override void DisposeDevice()
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(System.Reflection.MethodInfo.GetCurrentMethod()));
            }

            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(System.Reflection.MethodInfo.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Extra text for ThrowOnError's message; an empty result means the message carries only
        /// the status word.
        /// </summary>
        protected string ResolveErrorCode(string statusWord)
        {
            return "";
        }

        /// <summary>
        /// Sends through the reader's control channel, then splits the reply: the last two bytes
        /// form the status word and the rest is data. Example: reply {A, B, 0x6A, 0x82} gives data
        /// {A, B} and status "6A82", which throws. responseData is written before the check, so the
        /// caller's variable holds the data even when the exception follows. A reply under two
        /// bytes gives an empty status string, which also throws.
        /// </summary>
        protected void SendAndReceive(byte[] commandApdu, out byte[] responseData)
        {
            byte[] responseApdu = WinSCard.Control(_readerHandle, commandApdu);
            responseData = new byte[0];

            TryParseResponse(responseApdu, out responseData, out byte[] statusWord);
            ThrowOnError(BitConverter.ToString(statusWord).Replace("-", ""));
        }

        /// <summary>
        /// Discards the data but still throws on any status other than "9000".
        /// </summary>
        protected void SendOnly(byte[] commandApdu)
        {
            byte[] dummyResult = new byte[0];

            SendAndReceive(commandApdu, out dummyResult);
        }

        /// <summary>
        /// Any status word other than exactly "9000" throws, including an empty string from a short
        /// reply; the appended detail appears only when ResolveErrorCode returns text.
        /// </summary>
        protected void ThrowOnError(string statusWord)
        {
            if (statusWord != PCSC_SW_SUCCESS)
            {
                string errorCode = ResolveErrorCode(statusWord);

                if (!string.IsNullOrEmpty(errorCode))
                {
                    throw new Exception($"Bad PCSC response (StatusWord = {statusWord})\n" + errorCode);
                }
                else
                {
                    throw new Exception($"Bad PCSC response (StatusWord = {statusWord})");
                }
            }
        }

        /// <summary>
        /// Copies without touching the input. A reply of exactly two bytes gives empty data and a
        /// two-byte status; anything shorter returns false with both outputs empty.
        /// </summary>
        protected bool TryParseResponse(byte[] responseApdu, out byte[] data, out byte[] statusWord)
        {
            bool result = false;

            data = new byte[0];
            statusWord = new byte[0];

            if(responseApdu.Length >= 2)
            {
                data = new byte[responseApdu.Length - 2];
                statusWord = new byte[2];
                
                Array.Copy(responseApdu, 0, data, 0, responseApdu.Length - 2);
                Array.Copy(responseApdu, responseApdu.Length - 2, statusWord, 0, 2);

                result = true;
            }

            return result;
        }

        /// <summary>
        /// Sequence with progress 0, 10, 20, 80, 100: switch to drive mode, delete the old file,
        /// pause 10 s, write the new bytes, pause 10 s, then wait up to 30 s for the labelled drive
        /// to be ready again. Any exception ends the sequence with ConfigUpdateFinished(false). The
        /// closing note is shown after success and after failure.
        /// </summary>
        private void AsyncSetConfig(object sender, DoWorkEventArgs e)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(System.Reflection.MethodInfo.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("sender", sender));
                _log.Debug(LogUtils.GetParamLog("e", e));
            }
            try
            {
                byte[] configurationData = (byte[])e.Argument;

                if (ConfigUpdateProgressChanged != null) { ConfigUpdateProgressChanged.Invoke(this, new UpdateProgressChangedEventArgs(0)); }

                _log.Debug("Switching to USB drive mode");
                // Acts only while on PC/SC; if a previous update already switched to the drive,
                // the stored drive letter is reused without sending the command again.
                SwitchToUsbDriveMode();
                _log.Debug("Successfully switched to USB drive mode");

                if (ConfigUpdateProgressChanged != null) { ConfigUpdateProgressChanged.Invoke(this, new UpdateProgressChangedEventArgs(10)); }

                string configurationFilePath = Path.Combine(_usbDriveLetter, UsbDriveConfigurationFileName);
                _log.Debug($"Configuration file path: {configurationFilePath}");

                _log.Debug("Deleting configuration file");
                // File.Delete does not throw when the file is absent, so a drive without an
                // existing configuration file still proceeds.
                File.Delete(configurationFilePath);
                _log.Debug("Deleted configuration successful");

                if (ConfigUpdateProgressChanged != null) { ConfigUpdateProgressChanged.Invoke(this, new UpdateProgressChangedEventArgs(20)); }
                Thread.Sleep(10000);
                _log.Debug("Waited 10000");

                _log.Debug("Writing new configuration file");
                File.WriteAllBytes(configurationFilePath, configurationData);
                _log.Debug("Successfully wrote new firmware file.");

                if (ConfigUpdateProgressChanged != null) { ConfigUpdateProgressChanged.Invoke(this, new UpdateProgressChangedEventArgs(80));}
                Thread.Sleep(10000);
                _log.Debug("Waited 10000");

                // Check if device is again available.
                bool detectResult = DetectUsbDrive(UsbDriveName, 30000);

                // A drive that never becomes ready with the expected label fails the update even
                // though the file was written.
                if (detectResult == true)
                {
                    _log.Debug("Detected USB drive again");

                    // Check if file exists and check if updater status file has been written.
                    // Check if status file exists and check if there is a status file (success or failure).
                    string statusFilePath = Directory.GetFiles(Path.GetDirectoryName(configurationFilePath)).FirstOrDefault(f => Path.GetFileName(f).StartsWith(UsbDriveConfigurationStatusFilePrefix));

                    // Uses the first file in the drive root whose name starts with the prefix and
                    // reads the single character after it: a name starting "DRPSTA_0" passes and
                    // one starting "DRPSTA_4" throws with status 4. A non-digit there makes
                    // Convert.ToInt32 throw a FormatException. If no status file exists, this
                    // check is skipped and only the file's presence decides.
                    if (!string.IsNullOrEmpty(statusFilePath) && Path.GetFileName(statusFilePath).Length >= (UsbDriveConfigurationStatusFilePrefix.Length + 1))
                    {
                        int status;

                        status = Convert.ToInt32(Path.GetFileName(statusFilePath).Substring(UsbDriveConfigurationStatusFilePrefix.Length, 1));
                        _log.Debug($"Status = {status}");

                        if (status != 0)
                        {
                            throw new Exception($"Wrong config status after udpate: {status}");
                        }
                    }

                    // Check if file exists.
                    bool fileExistsAfterUpdate = File.Exists(configurationFilePath);
                    _log.Debug($"Configuration file exists after update = {fileExistsAfterUpdate}");

                    // The written configuration file must still be on the drive after
                    // reconnection; its contents are not compared.
                    if (fileExistsAfterUpdate == false)
                    {
                        throw new Exception("Configuration file does not exist after update");
                    }                    
                }
                else
                {
                    throw new Exception("USB drive reconnect failed");
                }

                if (ConfigUpdateProgressChanged != null) { ConfigUpdateProgressChanged.Invoke(this, new UpdateProgressChangedEventArgs(100)); }
                // Finished(true) is raised only after every check above has passed; the failure
                // path raises Finished(false) from the catch block instead.
                if (ConfigUpdateFinished != null) { ConfigUpdateFinished.Invoke(this, new UpdateFinishedEventArgs(true)); }
                
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                if (ConfigUpdateFinished != null) { ConfigUpdateFinished.Invoke(this, new UpdateFinishedEventArgs(false));}
            }

            // Shown on the worker thread after both outcomes, but only in Normal mode and when no
            // update package is being processed, matching the prompt condition in ConnectDevice.
            if (MainController.Instance.DeviceUpdatePackageHandlingProgress == false && MainController.Instance.ExecutionMode == ExecModes.Normal)
            {
                MainController.Instance.GuiMessage("Please note: To connect the SmartCard reader device again with the DeviceUpdater, please turn the device off an on again first.",
                                                   "Note", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }

            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(System.Reflection.MethodInfo.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Same steps, timings and progress values as AsyncSetConfig, using the firmware file name,
        /// the firmware status prefix and the Firmware events; the closing note asks for unplugging
        /// rather than power cycling.
        /// </summary>
        private void AsyncSetFirmware(object sender, DoWorkEventArgs e)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(System.Reflection.MethodInfo.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("sender", sender));
                _log.Debug(LogUtils.GetParamLog("e", e));
            }
            try
            {
                byte[] firmwareData = (byte[])e.Argument;

                if (FirmwareUpdateProgressChanged != null) { FirmwareUpdateProgressChanged.Invoke(this, new UpdateProgressChangedEventArgs(0)); }

                _log.Debug("Switching to USB drive mode");
                SwitchToUsbDriveMode();   
                _log.Debug("Successfully switched to USB drive mode");

                if (FirmwareUpdateProgressChanged != null) { FirmwareUpdateProgressChanged.Invoke(this, new UpdateProgressChangedEventArgs(10)); }

                string firmwareFilePath = Path.Combine(_usbDriveLetter, UsbDriveFirmwareFileName);
                _log.Debug($"Firmware file path: {firmwareFilePath}");

                _log.Debug("Deleting firmware file");
                File.Delete(firmwareFilePath);
                _log.Debug("Deleted firmware successful");

                if (FirmwareUpdateProgressChanged != null) { FirmwareUpdateProgressChanged.Invoke(this, new UpdateProgressChangedEventArgs(20)); }
                Thread.Sleep(10000);
                _log.Debug("Waited 10000");

                _log.Debug("Writing new firmware file");
                File.WriteAllBytes(firmwareFilePath, firmwareData);
                _log.Debug("Successfully wrote new firmware file.");

                if (FirmwareUpdateProgressChanged != null) { FirmwareUpdateProgressChanged.Invoke(this, new UpdateProgressChangedEventArgs(80));}
                Thread.Sleep(10000);
                _log.Debug("Waited 10000");

                // Check if device is again available.
                bool detectResult = DetectUsbDrive(UsbDriveName, 30000);

                if (detectResult == true)
                {
                    _log.Debug("Detected USB drive again");

                    // Check if file exists and check if updater status file has been written.
                    // Check if status file exists and check if there is a status file (success or failure).
                    string statusFilePath = Directory.GetFiles(Path.GetDirectoryName(firmwareFilePath)).FirstOrDefault(f => Path.GetFileName(f).StartsWith(UsbDriveFirmwareStatusFilePrefix));

                    // Same status rule as the configuration path: the digit after "CRPSTA_" must
                    // be 0, and a missing status file skips this check.
                    if (!string.IsNullOrEmpty(statusFilePath) && Path.GetFileName(statusFilePath).Length >= (UsbDriveFirmwareStatusFilePrefix.Length + 1))
                    {
                        int status;

                        status = Convert.ToInt32(Path.GetFileName(statusFilePath).Substring(UsbDriveFirmwareStatusFilePrefix.Length, 1));
                        _log.Debug($"Status = {status}");

                        if (status != 0)
                        {
                            throw new Exception($"Wrong firmware status after udpate: {status}");
                        }
                    }

                    // Check if file exists.
                    bool fileExistsAfterUpdate = File.Exists(firmwareFilePath);
                    _log.Debug($"Firmware file exists after update = {fileExistsAfterUpdate}");

                    // Presence of the written firmware file is the last condition before success
                    // is reported.
                    if (fileExistsAfterUpdate == false)
                    {
                        throw new Exception("Firmware file does not exist after update");
                    }
                }
                else
                {
                    throw new Exception("USB drive reconnect failed");
                }
                
                if (FirmwareUpdateProgressChanged != null) { FirmwareUpdateProgressChanged.Invoke(this, new UpdateProgressChangedEventArgs(100)); }
                if (FirmwareUpdateFinished != null) { FirmwareUpdateFinished.Invoke(this, new UpdateFinishedEventArgs(true)); }               
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                if (FirmwareUpdateFinished != null) { FirmwareUpdateFinished.Invoke(this, new UpdateFinishedEventArgs(false)); }
            }

            // Same condition as the configuration note; it is shown whether the update succeeded
            // or failed.
            if (MainController.Instance.DeviceUpdatePackageHandlingProgress == false && MainController.Instance.ExecutionMode == ExecModes.Normal)
            {
                MainController.Instance.GuiMessage("Please note: To connect the SmartCard reader device again with the DeviceUpdater, please unplugg and re-plugg the device first.",
                                                   "Note", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }

            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(System.Reflection.MethodInfo.GetCurrentMethod()));
            }
        }

        private void AsyncWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The finished worker is the sender; _asyncWorker may already hold a newer one.
            BackgroundWorker worker = (BackgroundWorker)sender;
            // Both possible DoWork handlers are removed because the completed event does not say
            // which one ran; removing a delegate that was never added has no effect.
            worker.DoWork -= new DoWorkEventHandler(AsyncSetConfig);
            worker.DoWork -= new DoWorkEventHandler(AsyncSetFirmware);
            
            worker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(AsyncWorker_RunWorkerCompleted);
            worker.Dispose();
        }

        /// <summary>
        /// Polls ready drives every 100 ms until one has the given label. Because the loop runs
        /// while timeSlept &lt;= timeout, 30000 allows 301 checks, roughly 30 s plus enumeration
        /// time. Enumeration errors are swallowed and count as not found for that round.
        /// </summary>
        private bool DetectUsbDrive(string driveName, int timeout)
        {
            bool result = false;

            int timeSlept = 0;
            int sleepSteps = 100;

            while (timeSlept <= timeout)
            {
                try
                {
                    DriveInfo[] drives = DriveInfo.GetDrives();
                    result = drives.Any(d => d.IsReady == true && d.VolumeLabel == driveName);
                }
                catch (Exception)
                { }

                if (result == true)
                {
                    break;
                }
                else
                {
                    Thread.Sleep(sleepSteps);
                    timeSlept += sleepSteps;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the drive root, e.g. "E:\", of the first ready drive with the label, or null
        /// when none matches or enumeration throws.
        /// </summary>
        private string GetUsbDriveLetter(string driveName)
        {
            DriveInfo drive = null;

            try
            {
                DriveInfo[] drives = DriveInfo.GetDrives();
                drive = drives.FirstOrDefault(d => d.IsReady == true && d.VolumeLabel == driveName);
            }
            catch (Exception)
            { }

            if (drive != null)
            {
                return drive.Name;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Sends the maintenance command, then waits up to 30 s for the drive; a bad status word or
        /// a missing drive throws to the calling worker. Only after both succeed are the drive root
        /// and the UsbDrive state stored. The PC/SC handle is left as it is.
        /// </summary>
        private void SwitchToUsbDriveMode()
        {
            if (_connection == ConnectionTypes.Pcsc)
            {
                SendOnly(CalrefenApdu.GoToMaintenanceMode());

                bool detectResult = DetectUsbDrive(UsbDriveName, 30000);
                if (detectResult == false)
                {
                    throw new Exception("CALREFEN SmartCard reader USB drive not detected!");
                }

                _usbDriveLetter = GetUsbDriveLetter(UsbDriveName);
                _connection = ConnectionTypes.UsbDrive;

                _log.Debug($"USB drive letter: {_usbDriveLetter}");
            }
        }

        /// <summary>
        /// Numeric values are fixed explicitly; Disconnected is 0, so it is also the enum's default
        /// value.
        /// </summary>
        internal enum ConnectionTypes
        {
            Disconnected = 0, Pcsc = 1, UsbDrive = 2
        }

        /// <summary>
        /// Builds command byte arrays for SendAndReceive. Each call returns a new array, so callers
        /// may change it freely. The fixed commands are all seven bytes long, and the key commands
        /// are assembled from parts.
        /// </summary>
        internal static class CalrefenApdu
        {
            internal static byte[] ActivateAllAntennas()
            {
                return new byte[] { 255, 104, 0, 8, 1, 3, 1 };
            }

            internal static byte[] GetFirmwareCompileDate()
            {
                return new byte[] { 255, 104, 0, 16, 1, 0, 1 };
            }

            internal static byte[] GetFirmwareCompileTime()
            {
                return new byte[] { 255, 104, 0, 17, 1, 0, 1 };
            }

            internal static byte[] GetFirmwareVersion()
            {
                return new byte[] { 255, 104, 0, 1, 1, 0, 1 };
            }

            /// <summary>
            /// Ten bytes in all: five fixed bytes, the key cast to int and written as four bytes in
            /// machine byte order (little-endian on Windows, so key 7 gives 07 00 00 00), then a
            /// trailing 1.
            /// </summary>
            internal static byte[] GetKeyValue(EepromKeys key)
            {
                List<byte> getEepromValueByKeyCommand = new List<byte>();

                getEepromValueByKeyCommand.AddRange(new byte[] { 255, 104, 0, 19, 2 });
                getEepromValueByKeyCommand.AddRange(BitConverter.GetBytes((int)key));
                getEepromValueByKeyCommand.Add(1);

                return getEepromValueByKeyCommand.ToArray();
            }

            internal static byte[] GoToMaintenanceMode()
            {
                return new byte[] { 255, 104, 0, 2, 1, 0, 1 };
            }

            internal static byte[] RfFieldReset()
            {
                return new byte[] { 255, 104, 0, 25, 1, 0, 1 };
            }

            /// <summary>
            /// Fixed four bytes, then the value length and the key, each as a four-byte int, then
            /// the value bytes and a trailing 1; a three-byte value gives 4 + 4 + 4 + 3 + 1 = 16
            /// bytes. A null value throws NullReferenceException at the length read.
            /// </summary>
            internal static byte[] SetKeyValue(EepromKeys key, byte[] value)
            {
                List<byte> setEepromValueByKeyCommand = new List<byte>();

                setEepromValueByKeyCommand.AddRange(new byte[] { 255, 104, 0, 20 });
                setEepromValueByKeyCommand.AddRange(BitConverter.GetBytes(value.Length));
                setEepromValueByKeyCommand.AddRange(BitConverter.GetBytes((int)key));
                setEepromValueByKeyCommand.AddRange(value);
                setEepromValueByKeyCommand.Add(1);

                return setEepromValueByKeyCommand.ToArray();
            }
        }
    }
}
