/*
 * Drives a TORMEREX-API device for the updater. It finds and connects the device, reads its
 * identity and configuration, writes bootloader, configuration and firmware, and manages stored
 * display images. ConnectDevice enumerates device paths and takes the first one that starts with
 * _startOfDevicePath. It creates the TORMEREXDevice once, asks the user in normal mode whether to
 * connect, and on success calls GetDeviceInfo to fill the inherited identity fields. Each write
 * method starts a worker thread that reports 0%, turns SDK steps into percentages through the
 * On*Progress methods, and ends with a Finished event carrying true or false. DisposeDevice
 * releases the barcode reader and then the device.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Channels;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

using Calrefen.TORMEREX;
using Calrefen.SwipeReaderDevAPI;

using DeviceUpdater.Controller;
using DeviceUpdater.Utils;
using Calrefen.TORMEREX.Utils.Utils;
using Calrefen.FullPage;

namespace DeviceUpdater.Model.Device
{
    /// <summary>
    /// Class for TORMEREX compatible Calrefen devices, such as the QueueBuster.
    /// You need to install the TORMEREX Sdk in order to use TORMEREX devices!
    /// </summary>
    internal abstract class DDevApiDevice : CalrefenDevice
    {
        #region Constructors
        /// <summary>
        /// Fills the inherited capability flags for this device family. Only the field assignments
        /// are inside the try, and a failure there is logged rather than thrown.
        /// </summary>
        public DDevApiDevice(String devicePath, String startOfDevicePath)
        {
            if (_log.IsDebugEnabled)
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));

            // Major version 5 covers Windows 2000 and XP (5.1). This check sits outside the try
            // below, so the exception reaches whoever constructs the object.
            if (Environment.OSVersion.Version.Major <= 5)
            {
                throw new Exception("Cannot create DDevApiDevice under Windows XP and older!");
            }

            // Clock, SCR maintenance and license are reported as unsupported, and their methods
            // below throw NotImplementedException.
            try
            {
                // Get information from app settings file for device
                _deviceType = CalrefenDeviceTypes.QueueBusterDevice;
                // This path is provisional: ConnectDevice replaces it with the first enumerated
                // path that starts with _startOfDevicePath.
                _devicePath = devicePath;
                _startOfDevicePath = startOfDevicePath;
                _supportsConfigGet = true;
                _supportsConfigSet = true;
                _supportsFirmware = true;
                _supportsBootloader = true;
                _supportsEeprom = true;
                _supportsDisplay = true;
                _supportsFont = true;
                _supportsClock = false;
                _supportsScrMaintenance = false;

                _hasSerialNumber = true;
                _supportsReboot = true;
                _supportsLicense = false;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            if (_log.IsDebugEnabled)
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod()));
        }
        #endregion

        #region Methods f(x)

        #region Public methods
        /// <summary>
        /// Clear an image from display configuration
        /// </summary>
        /// <param name="page">Page where clear image from display configuration</param>
        /// <param name="pos">Position in the page where clear image from display configuration</param>
        public override void ClearDisplayImage(Int32 page, Int32 pos)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("page", page));
                _log.Debug(LogUtils.GetParamLog("pos", pos));
            }

            TORMEREXDisplay display = new TORMEREXDisplay(_device, 0);
            if (display != null)
            {
                // Page goes in the high byte and position in the low byte, so page 2, pos 5 gives
                // (2 << 8) + 5 = 517. A pos above 255 spills into the page bits, so pos has to
                // stay within 0..255.
                int address = (page << 8) + pos;

                // Errors are only logged as warnings and nothing is returned, so callers cannot
                // tell whether the image was cleared.
                try
                {
                    // The same address is set on the display and carried by the image object
                    // passed to the clear call.
                    display.ImageAddress = address;
                    display.ClearDisplayImage(new TORMEREXDisplayImage(address));
                }
                catch (Exception ex)
                {
                    _log.Warn(ex);
                }
            }

            if (_log.IsDebugEnabled)
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod()));
        }

        /// <summary>
        /// Gets the current volume of device buzzer
        /// </summary>
        /// <returns>Current device buzzer volume</returns>
        public override BuzzerVolume GetBuzzerVolume()
        {
            // Buzzer control is not offered here, so None comes back on every call, while
            // SetBuzzerVolume below throws instead.
            return BuzzerVolume.None;
        }

        /// <summary>
        /// Reads configuration of device
        /// </summary>
        /// <returns>Configuration of device</returns>
        public override Byte[] GetConfig()
        {
            if (_log.IsDebugEnabled)
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));

            // Stays null when there is no device object, and is set back to null if the SDK call
            // throws, so callers must treat null as failure.
            Byte[] returnValue = null;

            try
            {
                if (_device != null)
                {
                    // Only the Configuration flag is set, so only that section is requested. The
                    // SDK fills data.Configuration, and no progress handler is passed.
                    TORMEREXDeviceData data = new TORMEREXDeviceData();
                    data.Flags = TORMEREXDeviceDataFlag.Configuration;
                    _device.RetrieveDeviceData(data, null);
                    returnValue = data.Configuration;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                returnValue = null;
            }

            if (_log.IsDebugEnabled)
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod(), returnValue));

            return returnValue;
        }

        /// <summary>
        /// Gets information from device
        /// </summary>
        public override void GetDeviceInfo()
        {
            if (_log.IsDebugEnabled)
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));

            try
            {
                // With no device object nothing is read, and every identity field keeps its
                // previous value.
                if (_device != null)
                {
                    _serialNo = _device.SerialNumber;
                    _prodId = _device.ProductionId;

                    // Get pcbrev
                    Byte[] pcbRev = _device.PcbRevision;
                    // Only a three-byte value is used: byte 0 is skipped and bytes 1 and 2 are
                    // joined with a dot, so {x, 2, 1} gives "2.1". Any other length gives an empty
                    // string. A null array throws, and the catch below then skips the rest of the
                    // info.
                    if (pcbRev.Length == 3)
                    {
                        // Format: pcbrev.variantid (pcbrev.variantid = 1.0 or 1.1 or 2.0 or 2.1...)
                        _pcbRev = pcbRev[1].ToString();
                        _pcbRev += ".";
                        _pcbRev += pcbRev[2].ToString();
                    }
                    else
                    {
                        _pcbRev = "";
                    }

                    // Get firmware information
                    _firmwareMajorHex = 
                        string.Format(
                            "{0:X}", _device.FirmwareVersion.Substring(0, _device.FirmwareVersion.IndexOf("."))).PadLeft(8, '0');

                     // The Hex fields are the pieces of FirmwareVersion before and after its first
                     // dot, left-padded with '0' to eight characters, so "3.14" gives "00000003"
                     // and "00000014". With no dot, IndexOf returns -1 and Substring throws, so
                     // the catch skips every field from here on.
                     _firmwareMinorHex = 
                        string.Format(
                            "{0:X}", _device.FirmwareVersion.Substring(_device.FirmwareVersion.IndexOf(".") + 1)).PadLeft(8, '0');

                    // The plain fields keep the unpadded text, so "3.14" gives "3" and "14".
                    _firmwareMajor = this._device.FirmwareVersion.Substring(0, _device.FirmwareVersion.IndexOf("."));
                    _firmwareMinor = this._device.FirmwareVersion.Substring(_device.FirmwareVersion.IndexOf(".") + 1);
                    // Date and time strings from the device are joined with one space and are not
                    // parsed.
                    _firmwareCompileDateTime = _device.FirmwareCompileDate + " " + _device.FirmwareCompileTime;

                    // The API fields are copied from the shared static values, so every instance
                    // reports the same API name and version.
                    _api = _apiName;
                    _apiMajor = _apiVersionMajor;
                    _apiMinor = _apiVersionMinor;
                    _apiCompileDateTime = _apiCompileTimestamp;

                    // Walks the barcode readers in index order and stops at the first one with a
                    // hardware engine. A reader object created on an earlier pass is disposed
                    // before the next is built. The reader left in _bcr stays there until the next
                    // call or DisposeDevice.
                    for (int i = 0; i < _device.NumberOfBcrs; i++)
                    {
                        if (_bcr != null)
                        {
                            _bcr.Dispose();
                            _bcr = null;
                        }

                        _bcr = new TORMEREXBcr(_device, i);
                        if (_bcr.BcrEngineType == TORMEREXBcrEngineType.Hardware)
                        {
                            _barcodeEngineName = _bcr.BcrEngineName;
                            _barcodeFirmwareVersion = _bcr.FirmwareVersion;

                            // The match ignores case through ToUpper. Only engines whose name
                            // contains this text get a firmware file extension and the barcode
                            // update flag, but any hardware engine ends the loop through the break
                            // below.
                            if (_barcodeEngineName.ToUpper().Contains("HONEYWELL"))
                            {
                                _barcodeFirmwareFileExtension = "smoc";
                                _supportsBarcodeFirmwareUpdate = true;
                                break;
                            }
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
            if (_log.IsDebugEnabled)
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod()));
        }

        /// <summary>
        /// Resets device
        /// </summary>
        public override Boolean Reboot()
        {
            if (_log.IsDebugEnabled)
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));

            Boolean returnValue = false;

            try
            {
                if (_device != null)
                {
                    // Reset device
                    _device.Reset();

                    // True only means Reset returned without throwing. With no device object the
                    // result stays false.
                    returnValue = true;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                returnValue = false;
            }

            if (_log.IsDebugEnabled)
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod(), returnValue));

            return returnValue;
        }

        /// <summary>
        /// Writes bootloader information to device
        /// </summary>
        /// <param name="bootloaderData"></param>
        public override void SetBootloader(Byte[] bootloaderData)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("bootloaderData", bootloaderData));
            }

            // The update runs on its own thread, so this method returns at once. Results arrive
            // only through the BootloaderUpdate events, which are raised on that thread, so UI
            // handlers must marshal to their own thread. A thread created this way is a foreground
            // thread and keeps the process alive until the update ends.
            Thread bootloaderUpdateThread = new Thread(new ThreadStart(delegate
            {
                // If _device is null when the thread runs, the update call throws a
                // NullReferenceException, which is caught and reported as a false finish.
                try
                {
                    // Notify about update progress
                    if (BootloaderUpdateProgressChanged != null)
                        BootloaderUpdateProgressChanged(this, new UpdateProgressChangedEventArgs(0));

                    // Update bootloader
                    TORMEREXDevice.ProgressHandler progressHandler = OnBootloaderProgress;

                    TORMEREXDevice thisDevice = _device;
                    TORMEREXDeviceData data = new TORMEREXDeviceData();
                    data.Bootloader = bootloaderData;
                    data.Flags = TORMEREXDeviceDataFlag.Bootloader;
                    // _rebootAfterBootloaderUpdate, true by default, decides whether the device
                    // reboots after the write.
                    data.Reboot = this._rebootAfterBootloaderUpdate;
                    // Blocks the worker thread until the SDK call returns. OnBootloaderProgress is
                    // passed along so the step counts can be turned into percentages.
                    thisDevice.UpdateDeviceData(data, progressHandler);

                    // Notify about update progress
                    if (BootloaderUpdateFinished != null)
                        BootloaderUpdateFinished(this, new UpdateFinishedEventArgs(true));
                }
                catch (Exception ex)
                {
                    // No exception leaves the thread. Apart from the log, a false finish event is
                    // the only sign of failure.
                    _log.Error(ex);
                    
                    // Notify about update progress
                    if (BootloaderUpdateFinished != null)
                        BootloaderUpdateFinished(this, new UpdateFinishedEventArgs(false));
                }
            })) { Name = "BootloaderUpdateThread" };
            bootloaderUpdateThread.Start();

            if (_log.IsDebugEnabled)
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod()));
        }

        /// <summary>
        /// Writes configuration information to device
        /// </summary>
        /// <param name="configData">Configuration data</param>
        public override void SetConfig(Byte[] configData)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("configData", configData));
            }
            
            // Follows the SetBootloader pattern: a worker thread reports 0% first,
            // OnConfigProgress handles the steps, and ConfigUpdateFinished then fires with true or
            // false.
            Thread configUpdateThread = new Thread(new ThreadStart(delegate
            {
                try
                {
                    // Notify about update progress
                    if (ConfigUpdateProgressChanged != null)
                        ConfigUpdateProgressChanged(this, new UpdateProgressChangedEventArgs(0));

                    // Update configuration
                    TORMEREXDevice.ProgressHandler progressHandler = OnConfigProgress;
                    TORMEREXDevice thisDevice = _device;
                    TORMEREXDeviceData data = new TORMEREXDeviceData();
                    data.Configuration = configData;
                    data.Flags = TORMEREXDeviceDataFlag.Configuration;
                    // _rebootAfterConfigUpdate decides whether the device reboots after the new
                    // configuration is written.
                    data.Reboot = this._rebootAfterConfigUpdate;
                    thisDevice.UpdateDeviceData(data, progressHandler);

                    // Notify about update progress
                    if (ConfigUpdateFinished != null)
                        ConfigUpdateFinished(this, new UpdateFinishedEventArgs(true));
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                    
                    // Notify about update progress
                    if (ConfigUpdateFinished != null)
                        ConfigUpdateFinished(this, new UpdateFinishedEventArgs(false));
                }
            })) { Name = "ConfigUpdateThread" };
            configUpdateThread.Start();

            if (_log.IsDebugEnabled)
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod()));
        }

        /// <summary>
        /// Writes firmware information to device
        /// </summary>
        /// <param name="firmwareFileStream">Firmware file stream</param>
        public override void SetFirmwareStream(FileStream firmwareFileStream)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("firmwareFileStream", firmwareFileStream));
            }
                    
            // The stream is read on the worker thread after this method has returned, so the
            // caller must keep it open until FirmwareUpdateFinished fires.
            Thread firmwareUpdateThread = new Thread(new ThreadStart(delegate
            {
                // Unlike SetFirmware, this always resets the device after the stream update,
                // whatever _rebootAfterFirmwareUpdate says. A failure in either the update or the
                // reset ends with a false finish event.
                try
                {
                    // Notify about update progress
                    if (FirmwareUpdateProgressChanged != null)
                        FirmwareUpdateProgressChanged(this, new UpdateProgressChangedEventArgs(0));

                    // Update firmware
                    _device.UpdateDeviceStream(firmwareFileStream, TORMEREXDeviceDataFlag.Firmware, OnFirmwareProgress);

                    // Reset device to activate firmware for current session
                    _device.Reset();

                    // Notify about update progress
                    if (FirmwareUpdateFinished != null)
                        FirmwareUpdateFinished(this, new UpdateFinishedEventArgs(true));
                }
                catch (Exception ex)
                {
                    _log.Error(ex);

                    // Notify about update progress
                    if (FirmwareUpdateFinished != null)
                        FirmwareUpdateFinished(this, new UpdateFinishedEventArgs(false));
                }
            })) { Name = "FirmwareStreamUpdateThread" };
            firmwareUpdateThread.Start();

            if (_log.IsDebugEnabled)
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod()));
        }

        /// <summary>
        /// Writes firmware information to device
        /// </summary>
        /// <param name="firmwareData">Firmware data</param>
        public override void SetFirmware(Byte[] firmwareData)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("firmwareData", firmwareData));
            }
            
            // Uses the same thread and event pattern as the stream variant, but the image is
            // passed as a byte array, and rebooting follows _rebootAfterFirmwareUpdate instead of
            // an explicit Reset.
            Thread firmwareUpdateThread = new Thread(new ThreadStart(delegate
            {
                try
                {
                    // Notify about update progress
                    if (FirmwareUpdateProgressChanged != null)
                        FirmwareUpdateProgressChanged(this, new UpdateProgressChangedEventArgs(0));

                    // Update firmware
                    TORMEREXDevice thisDevice = _device;
                    TORMEREXDeviceData data = new TORMEREXDeviceData();
                    data.Firmware = firmwareData;
                    data.Flags = TORMEREXDeviceDataFlag.Firmware;
                    // The reboot flag travels with the firmware data, so the SDK handles the
                    // restart as part of the same update call.
                    data.Reboot = this._rebootAfterFirmwareUpdate;
                    thisDevice.UpdateDeviceData(data, OnFirmwareProgress);

                    // Notify about update progress
                    if (FirmwareUpdateFinished != null)
                        FirmwareUpdateFinished(this, new UpdateFinishedEventArgs(true));
                }
                catch (Exception ex)
                {
                    _log.Error(ex);

                    // Notify about update progress
                    if (FirmwareUpdateFinished != null)
                        FirmwareUpdateFinished(this, new UpdateFinishedEventArgs(false));
                }
            })) { Name = "FirmwareUpdateThread" };
            firmwareUpdateThread.Start();

            if (_log.IsDebugEnabled)
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod()));
        }

        /// <summary>
        /// Stores an image for display configuration
        /// </summary>
        /// <param name="displayImage">Image to store for display configuration</param>
        /// <param name="page">Page where store image for display configuration</param>
        /// <param name="pos">Position in the page where store image for display configuration</param>
        /// <returns>True, if successful; otherwise false</returns>
        public override Boolean StoreDisplayImage(Bitmap displayImage, Int32 page, Int32 pos)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("displayImage", displayImage));
                _log.Debug(LogUtils.GetParamLog("page", page));
                _log.Debug(LogUtils.GetParamLog("pos", pos));
            }

            // False is returned when there is no device to store into or the store call throws.
            Boolean returnValue = false;

            // With no device object nothing is converted and false is returned.
            if (_device != null)
            {
                TORMEREXDisplay display = new TORMEREXDisplay(_device, 0);
                if (display != null)
                {
                    // Uses the same page and position packing as ClearDisplayImage, so page 1, pos
                    // 3 gives 259.
                    int address = (page << 8) + pos;
                    // Each pixel takes three bytes, R then G then B, with rows from top to bottom
                    // and alpha dropped. A 2x2 bitmap needs 12 bytes, and pixel (1,1) starts at
                    // ((1*2)+1)*3 = 9. A null bitmap throws here, outside the try, so that
                    // exception reaches the caller.
                    Byte[] rgbData = new Byte[displayImage.Height * displayImage.Width * 3];

                    // transform bitmap to rgb data to store
                    for (int y = 0; y < displayImage.Height; y++)
                    {
                        for (int x = 0; x < displayImage.Width; x++)
                        {
                            rgbData[((y * displayImage.Width) + x) * 3] = displayImage.GetPixel(x, y).R;
                            rgbData[((y * displayImage.Width) + x) * 3 + 1] = displayImage.GetPixel(x, y).G;
                            rgbData[((y * displayImage.Width) + x) * 3 + 2] = displayImage.GetPixel(x, y).B;
                        }
                    }

                    // Only the SDK store call is guarded. A throw there is logged as a warning and
                    // reported as false.
                    try
                    {
                        display.StoreDisplayImage(new TORMEREXDisplayImage(address, rgbData));
                        returnValue = true;
                    }
                    catch (Exception ex)
                    {
                        _log.Warn(ex);
                        returnValue = false;
                    }
                }
            }

            if (_log.IsDebugEnabled)
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod(), returnValue));

            return returnValue;
        }

        /// <summary>
        /// Show a stored image from display configuration
        /// </summary>
        /// <param name="page">Page where image is stored</param>
        /// <param name="pos">Position in the page where image is stored</param>
        public override void UseDisplayImage(Int32 page, Int32 pos)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("page", page));
                _log.Debug(LogUtils.GetParamLog("pos", pos));
            }

            TORMEREXDisplay display = new TORMEREXDisplay(_device, 0);
            if (display != null)
            {
                // Uses the same address packing as above. The address and the Image show flag are
                // both set on the display before UseDisplay is called.
                int address = (page << 8) + pos;
                // Failures are logged as warnings and not returned, as in ClearDisplayImage.
                try
                {
                    display.ImageAddress = address;
                    display.ShowFlags = TORMEREXDisplayShowFlag.Image;
                    display.UseDisplay();
                }
                catch (Exception ex)
                {
                    _log.Warn(ex);
                }
            }

            if (_log.IsDebugEnabled)
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod()));
        }

        /// <summary>
        /// The features below are not offered by the TORMEREX devices; Penta4XDevice overrides the
        /// license and smart-card-reader ones.
        /// </summary>
        public override DateTime GetDeviceClock()
        {
            // _supportsClock is false for this class, so the clock calls here throw on every call.
            throw new NotImplementedException();
        }

        public override Byte[] GetKeyValue(EepromKeys key)
        {
            // EEPROM key reads are not offered by this class and throw for any key.
            throw new NotImplementedException();
        }

        public override Guid[] GetLicenseGuids()
        {
            // _supportsLicense is false, and each license method here throws.
            throw new NotImplementedException();
        }

        public override void SetBuzzerVolume(BuzzerVolume buzzerVolume)
        {
            // GetBuzzerVolume returns None instead of throwing, but setting a volume throws.
            throw new NotImplementedException();
        }

        public override void SetDeviceClock(DateTime deviceClockDateTime)
        {
            throw new NotImplementedException();
        }

        public override Boolean SetFont(Byte[] fontData)
        {
            throw new NotImplementedException();
        }

        public override Boolean SetLicense(String license)
        {
            throw new NotImplementedException();
        }

        public override String ShowLicense(Guid guid)
        {
            throw new NotImplementedException();
        }

        public override void SwitchScrMode(Boolean maintenance)
        {
            // _supportsScrMaintenance is false for this class, so switching the mode throws.
            throw new NotImplementedException();
        }
        #endregion

        #region Protected methods
        /// <summary>
        /// Make device ready to communicate
        /// </summary>
        /// <returns>True, connecting successful; otherwise false</returns>
        protected override Boolean ConnectDevice()
        {
            if (_log.IsDebugEnabled)
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));

            try
            {
                //Check if connection exists
                if (_device == null)
                {
                    // enum all TORMEREX devices
                    string[] tormerexDevices = TORMEREXDeviceManager.EnumDevices();
                    // Takes the first enumerated path that starts with _startOfDevicePath. If none
                    // matches, FirstOrDefault gives null, no device is created, and the method
                    // ends up returning false.
                    _devicePath = tormerexDevices.FirstOrDefault(d => d.StartsWith(_startOfDevicePath));

                    // assume that first TORMEREX device is PC/DOWNLOAD (hot plug device)
                    if (!String.IsNullOrEmpty(_devicePath))
                    {
                        // get PID of TORMEREX device
                        Match match = Regex.Match(_devicePath, @"[pP][iI][dD]_.{4}");
                        // Captures is empty when the regex does not match. For a path containing
                        // "pid_0a1b", Substring(4) keeps "0a1b", which parses as hex to 2587. Four
                        // non-hex characters make Parse throw, and the outer catch returns false
                        // before any device is created.
                        if (match.Captures.Count > 0)
                        {
                            String pidString = match.Captures[0].Value.Substring(4);
                            _pid = Int32.Parse(pidString, NumberStyles.HexNumber);
                        }

                        // create the TORMEREX device
                        TORMEREXDeviceManager.CreateFlagSkipInit = true;
                        // CreateFlagSkipInit is a static manager setting, so it stays set for
                        // later CreateDevice calls too. The created object is kept, so later calls
                        // skip enumeration and reuse it along with the earlier path and PID.
                        _device = TORMEREXDeviceManager.CreateDevice(_devicePath);
                    }
                }

                // Try to disconnect open connections
                try
                {
                    // Exceptions from Disconnect are dropped so a failed close cannot stop the
                    // connect attempt.
                    Disconnect();
                }
                catch (Exception)
                {}

                // Reset before the checks, so every path that does not reach a confirmed
                // connection returns false.
                _connected = false;

                // Preparations
                if (_device != null)
                {
                    // A connect is attempted only when the plug check passes and the SDK reports
                    // no connection yet. Otherwise the else branch below runs and _connected stays
                    // false.
                    if (TORMEREXExtensions.IsPlugged(_device, _startOfDevicePath) && !_device.IsConnected())
                    {
                        _log.Debug(_deviceType + " device is plugged but not connected. Connecting device...");

                        // The order of the short-circuit matters. During package handling, or in
                        // any execution mode other than Normal, the prompt is skipped and the
                        // connect goes ahead. Only in normal interactive use is the user asked,
                        // and only Yes continues.
                        if (MainController.Instance.DeviceUpdatePackageHandlingProgress || 
                            MainController.Instance.ExecutionMode != ExecModes.Normal ||
                            MainController.Instance.GuiMessage("CALREFEN TORMEREX device detected.\r\n\r\nTORMEREX device type represents following CALREFEN devices:\r\n\r\n-" +
                            String.Join("\r\n-", _deviceTypeNames) + "\r\n\r\nConnect to device? \r\n\r\nYes = connect to device\r\nNo = continue searching devices",
                            "PageScan device detected", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        {
                            // Connect to device
                            try
                            {
                                // A TORMEREXException here is only logged. Whether the connect worked
                                // is decided by IsConnected below, not by the exception.
                                _device.Connect();
                            }
                            catch (TORMEREXException ex)
                            {
                                // XML startup file has wrong checksum...
                                _log.Warn(ex);
                            }

                            // Success is judged here. An exception type other than
                            // TORMEREXException from Connect skips this check and ends in the
                            // outer catch with false and no message box. GetDeviceInfo catches its
                            // own errors, so the device counts as connected even if part of the
                            // info could not be read.
                            if (_device.IsConnected())
                            {
                                _log.Debug(_deviceType + " device is connected. Receiving device information...");

                                // Get device informations
                                GetDeviceInfo();

                                // Set connected to true
                                _connected = true;
                            }
                            else
                            {
                                // This error box is shown in every execution mode, unlike the
                                // prompt above.
                                _log.Error("Connecting device " + _deviceType + " failed");
                                _connected = false;

                                // Show warning to user
                                MainController.Instance.GuiMessage("Connecting device " + _deviceType + " failed",
                                    "Error connecting device", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                        else
                        {
                            // The user chose No. The device object is kept, so the next call skips
                            // enumeration and asks again.
                            _connected = false;
                        }
                    }
                    else
                    {
                        // No device plugged!   
                        _log.Info("No device plugged.");
                    }
                }
            }
            catch (Exception ex)
            {
                // Enumeration, PID parsing and creation errors all end here as a false result.
                _log.Error(ex);
                _connected = false;
            }

            if (_log.IsDebugEnabled)
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod(), _connected));

            return _connected;
        }

        /// <summary>
        /// Closes device connection
        /// </summary>
        /// <returns>True, closing successful; otherwise false</returns>
        protected override Boolean DisconnectDevice()
        {
            if (_log.IsDebugEnabled)
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));

            Boolean returnValue = false;

            try
            {
                if (_device != null)
                {
                    _device.Disconnect();
                    _connected = _device.IsConnected();
                    // Success is read back from the device rather than assumed: the result is true
                    // only when IsConnected reports false after Disconnect. With no device object
                    // the result is false and _connected is left unchanged.
                    returnValue = (_connected == false);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                returnValue = false;
            }

            if (_log.IsDebugEnabled)
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod(), returnValue));

            return returnValue;
        }

        /// <summary>
        /// Dispose device connection object
        /// </summary>
        protected override void DisposeDevice()
        {
            if (_log.IsDebugEnabled)
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));

            // The reader was built on _device, so it is released first. Both fields are nulled, so
            // a later ConnectDevice enumerates again and creates a fresh device.
            if (_bcr != null)
            {
                _bcr.Dispose();
                _bcr = null;
            }

            if (_device != null)
            {
                _device.Dispose();
                _device = null;
            }

            if (_log.IsDebugEnabled)
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod()));
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Reports device bootloader update progress
        /// </summary>
        /// <param name="currentStep">Current step</param>
        /// <param name="numSteps">Total steps</param>
        /// <param name="currentTask">Name of current task</param>
        protected void OnBootloaderProgress(int currentStep, int numSteps, string currentTask)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("currentStep", currentStep));
                _log.Debug(LogUtils.GetParamLog("numSteps", numSteps));
                _log.Debug(LogUtils.GetParamLog("currentTask", currentTask));
            }

            // Inform about status
            if (BootloaderUpdateProgressChanged != null && numSteps > 0)
                BootloaderUpdateProgressChanged(this, new UpdateProgressChangedEventArgs((int)((float)currentStep / numSteps * 100.0f)));

            if (_log.IsDebugEnabled)
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod()));
        }

        /// <summary>
        /// Reports device configuration update progress
        /// </summary>
        /// <param name="currentStep">Current step</param>
        /// <param name="numSteps">Total steps</param>
        /// <param name="currentTask">Name of current task</param>
        protected void OnConfigProgress(int currentStep, int numSteps, string currentTask)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("currentStep", currentStep));
                _log.Debug(LogUtils.GetParamLog("numSteps", numSteps));
                _log.Debug(LogUtils.GetParamLog("currentTask", currentTask));
            }

            // Inform about status
            if (ConfigUpdateProgressChanged != null && numSteps > 0)
                ConfigUpdateProgressChanged(this, new UpdateProgressChangedEventArgs((int)((float)currentStep / numSteps * 100.0f)));

            if (_log.IsDebugEnabled)
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod()));
        }

        /// <summary>
        /// Reports device firmware update progress
        /// </summary>
        /// <param name="currentStep">Current step</param>
        /// <param name="numSteps">Total steps</param>
        /// <param name="currentTask">Name of current task</param>
        protected void OnFirmwareProgress(int currentStep, int numSteps, string currentTask)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("currentStep", currentStep));
                _log.Debug(LogUtils.GetParamLog("numSteps", numSteps));
                _log.Debug(LogUtils.GetParamLog("currentTask", currentTask));
            }

            // Inform about status
            if (FirmwareUpdateProgressChanged != null && numSteps > 0)
                FirmwareUpdateProgressChanged(this, new UpdateProgressChangedEventArgs((int)((float)currentStep / numSteps * 100.0f)));

            if (_log.IsDebugEnabled)
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod()));
        }
        #endregion

        #endregion

        #region Events
        /// <summary>
        /// Fires when bootloader update is finished.
        /// </summary>
        public override event EventHandler<UpdateFinishedEventArgs> BootloaderUpdateFinished;

        /// <summary>
        /// Fires when bootloader update progress changed.
        /// </summary>
        public override event EventHandler<UpdateProgressChangedEventArgs> BootloaderUpdateProgressChanged;

        /// <summary>
        /// Fires when config update is finished.
        /// </summary>
        public override event EventHandler<UpdateFinishedEventArgs> ConfigUpdateFinished;

        /// <summary>
        /// Fires when config update progress changed.
        /// </summary>
        public override event EventHandler<UpdateProgressChangedEventArgs> ConfigUpdateProgressChanged;

        /// <summary>
        /// Fires when firmware update is finished.
        /// </summary>
        public override event EventHandler<UpdateFinishedEventArgs> FirmwareUpdateFinished;

        /// <summary>
        /// Fires when firmware update progress changed.
        /// </summary>
        public override event EventHandler<UpdateProgressChangedEventArgs> FirmwareUpdateProgressChanged;

        /// <summary>
        /// Fires when a license update is finished.
        /// </summary>
        public override event EventHandler<UpdateFinishedEventArgs> LicenseSetFinished;

        /// <summary>
        /// Fires when license update progress changed.
        /// </summary>
        public override event EventHandler<UpdateProgressChangedEventArgs> LicenseSetProgressChanged;
        #endregion

        #region Protected methods
        /// <summary>
        /// Notify bootloader update finished
        /// </summary>
        /// <param name="e">Arguments</param>
        protected void NotifyBootloaderUpdateFinished(UpdateFinishedEventArgs e)
        {
            // C# lets only the declaring class invoke an event, so these wrappers let derived
            // classes raise them. Nothing is sent when no handler is attached.
            if (BootloaderUpdateFinished != null)
                BootloaderUpdateFinished(this, e);
        }

        /// <summary>
        /// Notify bootloader update progress changed
        /// </summary>
        /// <param name="e">Arguments</param>
        protected void NotifyBootloaderUpdateProgressChanged(UpdateProgressChangedEventArgs e)
        {
            // Derived classes pass their own percentage here, so no step conversion is done.
            if (BootloaderUpdateProgressChanged != null)
                BootloaderUpdateProgressChanged(this, e);
        }

        /// <summary>
        /// Notify config update finished
        /// </summary>
        /// <param name="e">Arguments</param>
        protected void NotifyConfigUpdateFinished(UpdateFinishedEventArgs e)
        {
            // Raises ConfigUpdateFinished with the caller's success value.
            if (ConfigUpdateFinished != null)
                ConfigUpdateFinished(this, e);
        }

        /// <summary>
        /// Notify config update progress changed
        /// </summary>
        /// <param name="e">Arguments</param>
        protected void NotifyConfigUpdateProgressChanged(UpdateProgressChangedEventArgs e)
        {
            // Passes the caller's percentage straight to ConfigUpdateProgressChanged handlers.
            if (ConfigUpdateProgressChanged != null)
                ConfigUpdateProgressChanged(this, e);
        }

        /// <summary>
        /// Notify firmware update finished
        /// </summary>
        /// <param name="e">Arguments</param>
        protected void NotifyFirmwareUpdateFinished(UpdateFinishedEventArgs e)
        {
            // Raises FirmwareUpdateFinished with the caller's success value.
            if (FirmwareUpdateFinished != null)
                FirmwareUpdateFinished(this, e);
        }

        /// <summary>
        /// Notify firmware update progress changed
        /// </summary>
        /// <param name="e">Arguments</param>
        protected void NotifyFirmwareUpdateProgressChanged(UpdateProgressChangedEventArgs e)
        {
            // Passes the caller's percentage straight to FirmwareUpdateProgressChanged handlers.
            if (FirmwareUpdateProgressChanged != null)
                FirmwareUpdateProgressChanged(this, e);
        }
        #endregion

        #region Attributes
        // Logging
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(CalrefenDevice));

        // Assembly version (init once)
        public static String _apiCompileTimestamp = String.Empty;
        /// <summary>
        /// These statics are shared by every instance. GetDeviceInfo copies them into the
        /// per-device API fields, so if they are still empty at connect time, the copies are empty
        /// too.
        /// </summary>
        public static String _apiName = String.Empty;
        public static String _apiVersionMajor = String.Empty;
        public static String _apiVersionMinor = String.Empty;

        // Device objects
        protected TORMEREXDevice _device;
        /// <summary>
        /// Holds the barcode reader kept by GetDeviceInfo. DisposeDevice frees it before _device.
        /// </summary>
        protected TORMEREXBcr _bcr;

        // Private fields
        protected String _devicePath = "*";
        /// <summary>
        /// Joined with line breaks and dashes into the connect prompt. With the empty default, the
        /// prompt lists no names.
        /// </summary>
        protected String[] _deviceTypeNames = { };

        /// <summary>
        /// Sent as data.Reboot with the bootloader write.
        /// </summary>
        protected bool _rebootAfterBootloaderUpdate = true;

        /// <summary>
        /// Sent as data.Reboot with the configuration write.
        /// </summary>
        protected bool _rebootAfterConfigUpdate = true;

        /// <summary>
        /// Used only by SetFirmware. SetFirmwareStream resets the device regardless.
        /// </summary>
        protected bool _rebootAfterFirmwareUpdate = true;

        /// <summary>
        /// The prefix ConnectDevice uses to pick the device path from the enumerated list; it is
        /// also passed to the plug check.
        /// </summary>
        protected String _startOfDevicePath = String.Empty;
        #endregion
    }
}
