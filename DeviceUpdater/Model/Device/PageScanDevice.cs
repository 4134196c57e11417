using DeviceUpdater.Controller;
using DeviceUpdater.Utils;
using Calrefen.TORMEREX.Utils.Utils;
using log4net;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace DeviceUpdater.Model.Device
{
    public class PageScanDevice : CalrefenDevice
    {
        #region LICENSE
        /// <summary>
        /// Each member calls one native license function and passes its result code to
        /// PsaException.Assert, so callers see the outcome of a call through that check rather than
        /// through a returned code.
        /// </summary>
        public static class License
        {
            /// <summary>
            /// Enumerates licenses in three native steps: read the count, then for each index read
            /// the text size, and then read the GUID text into a buffer of that size. A count of 0
            /// yields an empty array. new Guid(string) throws FormatException if the returned text
            /// is not in a GUID format, which aborts the whole enumeration.
            /// </summary>
            public static Guid[] Guids
            {
                get
                {
                    var guids = new Guid[0];
                    int count;
                    PsaException.Assert(LicenseGetCount(out count));
                    guids = new Guid[count];
                    for (var i = 0; i != count; i++)
                    {
                        int size;
                        PsaException.Assert(LicenseGetGuidSize(i, out size));
                        // The buffer capacity and the Size argument are both the value the native
                        // side reported, so the native call is told exactly how much room it may
                        // write into.
                        var buffer = new StringBuilder(size);
                        PsaException.Assert(LicenseGetGuid(i, buffer, size));

                        guids[i] = new Guid(buffer.ToString());
                    }
                    return guids;
                }
            }

            /// <summary>
            /// guid.ToString() produces the default hyphenated form of 32 hex digits, and LPStr
            /// marshalling hands it to the native side as an ANSI null-terminated string.
            /// </summary>
            public static bool Exists(Guid guid)
            {
                bool _exists = false;
                PsaException.Assert(LicenseExists(guid.ToString(), out _exists));
                return _exists;
            }

            public static void Remove(Guid gid)
            {
                PsaException.Assert(LicenseRemove(gid.ToString()));
            }

            /// <summary>
            /// Uses the same size-then-fetch pattern as Guids, keyed by the GUID text, and returns
            /// the stored license text.
            /// </summary>
            public static string Retrieve(Guid guid)
            {
                int size;
                PsaException.Assert(LicenseRetrieveSize(guid.ToString(), out size));
                var buffer = new StringBuilder(size);
                PsaException.Assert(LicenseRetrieve(guid.ToString(), buffer, size));
                return (buffer.ToString());
            }

            /// <summary>
            /// AsyncSetLicense calls the native LicenseStore directly instead of this method, so
            /// that on that path a failure becomes a false flag in LicenseSetFinished rather than a
            /// checked result.
            /// </summary>
            public static void Store(string license)
            {
                PsaException.Assert(LicenseStore(license));
            }
        }

        /// <summary>
        /// LPStr parameters are marshalled as ANSI null-terminated strings. The [Out] StringBuilder
        /// parameters let the native side write into a buffer whose capacity the caller set from
        /// the matching size call.
        /// </summary>
        [DllImport("PageScanApi.dll", EntryPoint = "LicenseExists")]
        internal static extern TPSAResult LicenseExists([MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)]string SerialNumber, [Out] out bool Exists);

        [DllImport("PageScanApi.dll", EntryPoint = "LicenseGetCount")]
        internal static extern TPSAResult LicenseGetCount([Out] out int Count);

        [DllImport("PageScanApi.dll", EntryPoint = "LicenseGetGuid")]
        internal static extern TPSAResult LicenseGetGuid(int Index, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr), Out]StringBuilder SerialNumber, int Size);

        [DllImport("PageScanApi.dll", EntryPoint = "LicenseGetGuidSize")]
        internal static extern TPSAResult LicenseGetGuidSize(int Index, out int Size);

        [DllImport("PageScanApi.dll", EntryPoint = "LicenseRemove")]
        internal static extern TPSAResult LicenseRemove([MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)]string SerialNumber);

        [DllImport("PageScanApi.dll", EntryPoint = "LicenseRetrieve")]
        internal static extern TPSAResult LicenseRetrieve([MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)]string SerialNumber, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr), Out]StringBuilder Buffer, int Size);

        [DllImport("PageScanApi.dll", EntryPoint = "LicenseRetrieveSize")]
        internal static extern TPSAResult LicenseRetrieveSize([MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)]string SerialNumber, [Out] out int Size);

        [DllImport("PageScanApi.dll", EntryPoint = "LicenseStore")]
        internal static extern TPSAResult LicenseStore([MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)]string LicenseText);

        #endregion

        #region PENTA UTILS - DLL IMPORT

        /// <summary>
        /// EEPROM reads take a caller-allocated unmanaged buffer whose length comes from
        /// ExUtilsGetEepromValueSize. Every call in this class passes 0 as flags.
        /// </summary>
        [DllImport("PageScanApi.dll", EntryPoint = "ExUtilsGetEepromValue")]
        private static extern TPSAResult ExUtilsGetEepromValue(int key, IntPtr buffer, int size, byte flags);

        [DllImport("PageScanApi.dll", EntryPoint = "ExUtilsGetEepromValueSize")]
        private static extern TPSAResult ExUtilsGetEepromValueSize(int key, ref int size, byte flags);

        /// <summary>
        /// The clock is exchanged as six separate integer parts, so sub-second precision is never
        /// transferred.
        /// </summary>
        [DllImport("PageScanApi.dll", EntryPoint = "ExUtilsGetRealTimeClock")]
        private static extern TPSAResult ExUtilsGetRealTimeClock(out int year, out int month, out int day, out int hour, out int minute, out int second);

        [DllImport("PageScanApi.dll", EntryPoint = "ExUtilsGetRfidOperationMode")]
        private static extern TPSAResult ExUtilsGetRfidOperationMode(out int mode);

        [DllImport("PageScanApi.dll", EntryPoint = "ExUtilsSetEepromValue")]
        private static extern TPSAResult ExUtilsSetEepromValue(int key, [MarshalAs(UnmanagedType.LPStr)]string buffer, int size, byte flags);

        [DllImport("PageScanApi.dll", EntryPoint = "ExUtilsSetRealTimeClock")]
        private static extern TPSAResult ExUtilsSetRealTimeClock(int year, int month, int day, int hour, int minute, int second);

        [DllImport("PageScanApi.dll", EntryPoint = "ExUtilsSetRfidOperationMode")]
        private static extern TPSAResult ExUtilsSetRfidOperationMode(int mode, int resetTime);

        #endregion

        #region Events

        /// <summary>
        /// BackgroundWorker runs its DoWork handlers on a thread-pool thread, and these events are
        /// raised from those handlers, so subscribers that touch WinForms controls must marshal to
        /// the UI thread themselves.
        /// </summary>
        public override event EventHandler<UpdateFinishedEventArgs> BootloaderUpdateFinished;
        public override event EventHandler<UpdateProgressChangedEventArgs> BootloaderUpdateProgressChanged;
        public override event EventHandler<UpdateFinishedEventArgs> ConfigUpdateFinished;
        public override event EventHandler<UpdateProgressChangedEventArgs> ConfigUpdateProgressChanged;
        public override event EventHandler<UpdateFinishedEventArgs> FirmwareUpdateFinished;
        public override event EventHandler<UpdateProgressChangedEventArgs> FirmwareUpdateProgressChanged;
        public override event EventHandler<UpdateFinishedEventArgs> LicenseSetFinished;
        public override event EventHandler<UpdateProgressChangedEventArgs> LicenseSetProgressChanged;

        #endregion

        private readonly UpdateProgressType _progressSimulationType;

        private static readonly ILog _log = LogManager.GetLogger(typeof(PageScanDevice));

        /// <summary>
        /// Display, clock and SCR maintenance support start as false and are decided later by
        /// GetDeviceInfo after a connection. _vid and _pid are overwritten by GetSystemVidPid on
        /// every successful connect.
        /// </summary>
        public PageScanDevice()
            : base()
        {
            _deviceType = CalrefenDeviceTypes.PageScanDevice;
            _vid = 0x1AC2;
            _pid = 0x000F;
            _supportsConfigGet = true;
            _supportsConfigSet = true;
            _supportsFirmware = true;
            _supportsBootloader = true;
            _supportsEeprom = true;
            _supportsDisplay = false;     // we have to do it later on the basis of device functions given
            _supportsClock = false;
            _supportsScrMaintenance = false;
            _hasSerialNumber = true;      // every PageScan product has a serial number
            _supportsReboot = true;
            _supportsLicense = true;      // every modern pagescan device supports licenses
        }

        /// <summary>
        /// The int arguments are cast to uint, so in the default unchecked context a negative page
        /// such as -1 becomes 4294967295. The outcome goes to the user in a message box and is not
        /// returned.
        /// </summary>
        public override void ClearDisplayImage(int page, int pos)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodInfo.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("page", page));
                _log.Debug(LogUtils.GetParamLog("pos", pos));
            }

            if (Calrefen.FullPage.PageScanApi.ClearDisplayImage((uint)page, (uint)pos) != Calrefen.FullPage.PageScanApi.psaSuccess)
            {
                MainController.Instance.GuiMessage("Deleting image failed", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                MainController.Instance.GuiMessage("Image deleted!", "Success", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodInfo.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Streams the current config XML and takes the first element whose local name starts with
        /// "Buzzer" and whose DefLoud attribute parses as an int, so &lt;BuzzerX DefLoud="2"/&gt;
        /// gives (BuzzerVolume)2. Elements with a missing or non-numeric DefLoud are skipped and
        /// the search goes on. Enum.ToObject does not validate, so a number that matches no member
        /// comes back as an undefined enum value. None means that no such element was found or that
        /// reading failed, and GetDeviceInfo relies on that to decide buzzer support.
        /// </summary>
        public override BuzzerVolume GetBuzzerVolume()
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodInfo.GetCurrentMethod()));
            }

            BuzzerVolume result = BuzzerVolume.None;
            try
            {
                byte[] buffer = GetConfig();
                // ASCIIEncoding replaces each byte above 127 with '?'. If GetConfig returned null,
                // GetString throws ArgumentNullException, which the catch logs, and the method
                // returns None.
                string sConfig = (new ASCIIEncoding()).GetString(buffer);
                XmlReader reader = XmlReader.Create(new StringReader(sConfig));
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.LocalName.StartsWith("Buzzer"))
                        {
                            string attrValue = reader.GetAttribute("DefLoud");
                            int val = -1;
                            if (int.TryParse(attrValue, out val))
                            {
                                result = (BuzzerVolume)Enum.ToObject(typeof(BuzzerVolume), val);
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodInfo.GetCurrentMethod(), result));
            }
            return result;
        }

        /// <summary>
        /// Reads the config in two native steps: the first reports the length, and the second fills
        /// an array of that length. Success is judged only by whether an exception is thrown,
        /// because neither call's return value is inspected. Any exception makes the method return
        /// null.
        /// </summary>
        public override byte[] GetConfig()
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodInfo.GetCurrentMethod()));
            }

            byte[] configData = null;

            try
            {
                int length;

                Calrefen.FullPage.PageScanApi.RequestPentaConfig(out length);

                configData = new byte[length];
                Calrefen.FullPage.PageScanApi.GetPentaConfig(configData);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                configData = null;
            }

            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodInfo.GetCurrentMethod(), configData));
            }
            return configData;
        }

        /// <summary>
        /// Returns DateTime.MinValue when reading fails. The native return code is ignored, so if
        /// the call leaves the outputs at their initial 0, new DateTime(0, 0, 0, ...) throws
        /// ArgumentOutOfRangeException. That exception ends in the error message box and the
        /// MinValue result.
        /// </summary>
        public override DateTime GetDeviceClock()
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodInfo.GetCurrentMethod()));
            }

            DateTime result = DateTime.MinValue;

            int year = 0;
            int month = 0;
            int day = 0;
            int hour = 0;
            int minute = 0;
            int second = 0;

            try
            {
                ExUtilsGetRealTimeClock(out year, out month, out day, out hour, out minute, out second);
                result = new DateTime(year, month, day, hour, minute, second);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                MainController.Instance.GuiMessage("Reading device clock failed with error:\n\n" + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodInfo.GetCurrentMethod(), result));
            }
            return result;
        }

        /// <summary>
        /// Fills fields in a fixed order: firmware version, API version, EEPROM serial, product id
        /// and PCB revision, display flags, and then the clock, SCR and buzzer probes. An exception
        /// in the outer block stops all later steps and leaves the fields set so far in place. Each
        /// probe has its own try, so one failing probe does not prevent the next.
        /// </summary>
        public override void GetDeviceInfo()
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodInfo.GetCurrentMethod()));
            }

            try
            {
                Calrefen.FullPage.TPSAAPIInfo tAPIInfo = new Calrefen.FullPage.TPSAAPIInfo();
                string sDllVer = "";
                Calrefen.FullPage.TPSADeviceInfo tDevInfo = new Calrefen.FullPage.TPSADeviceInfo();

                Calrefen.FullPage.PageScanApi.GetAPIInfo(tAPIInfo);
                Calrefen.FullPage.PageScanApi.GetSystemInfo(tDevInfo);

                // {0:X} gives uppercase hex without leading zeros, so PadLeft(8, '0') makes the
                // width fixed: 0x12345 becomes "00012345".
                _firmwareMajorHex = string.Format("{0:X}", tDevInfo.Version).PadLeft(8, '0');
                _firmwareMinorHex = string.Format("{0:X}", tDevInfo.Number).PadLeft(8, '0');
                // A value below 0x01000000 has a padded hex form starting with "00" and is shown
                // as decimal instead. For example, Version 0x00010203 becomes "66051", while
                // 0x1A2B3C4D stays "1A2B3C4D".
                if (string.Format("{0:X}", tDevInfo.Version).PadLeft(8, '0').StartsWith("00"))
                {
                    // version format 0 (BCD)
                    _firmwareMajor = "" + tDevInfo.Version;
                    _firmwareMinor = "" + tDevInfo.Number;
                }
                else
                {
                    _firmwareMajor = _firmwareMajorHex;
                    _firmwareMinor = _firmwareMinorHex;
                }

                _firmwareCompileDateTime = tDevInfo.CompileDate + " " + tDevInfo.CompileTime;

                _api = "PageScanApi";
                sDllVer = Calrefen.FullPage.PageScanApi.GetDllVersion();
                // The DLL version text is split at its first dot, so "3.12" gives major "3" and
                // minor "12", and "1.2.3" gives "1" and "2.3". Text without a dot falls back to
                // the decimal numbers in the API info struct.
                if (!string.IsNullOrEmpty(sDllVer) && sDllVer.Contains("."))
                {
                    // new api version number in "xx.xx"
                    _apiMajor = sDllVer.Substring(0, sDllVer.IndexOf("."));
                    _apiMinor = sDllVer.Substring(sDllVer.IndexOf(".")+1);
                }
                else
                {
                    // old api version number in "vvvv.nnnn"
                    _apiMajor = "" + tAPIInfo.Version;
                    _apiMinor = "" + tAPIInfo.Number;
                }
                _apiCompileDateTime = tAPIInfo.CompileDate + " " + tAPIInfo.CompileTime;

                ASCIIEncoding encoding = new ASCIIEncoding();

                // GetKeyValue returns a zero-filled array of the reported size when the native
                // read fails, so the decoded serial can be a run of '\0' characters rather than an
                // empty string. Only an exception there yields an empty array and an empty string.
                byte[] buffer = GetKeyValue(EepromKeys.SerialNo);
                _serialNo = encoding.GetString(buffer);

                buffer = GetKeyValue(EepromKeys.ProdId);
                _prodId = encoding.GetString(buffer);

                buffer = GetKeyValue(EepromKeys.PcbRev);
                // Only a 3-byte value is accepted. Byte 0 is ignored, and bytes 1 and 2 are
                // printed in decimal and joined by a dot, so {x, 2, 5} gives "2.5".
                if (buffer.Length == 3)
                {
                    _pcbRev = "" + buffer[1];
                    _pcbRev += ".";
                    _pcbRev += "" + buffer[2];
                }
                else
                {
                    _pcbRev = "";
                }
                UInt32 iFlags;
                // Display support needs every bit of supportGraphicalDisplay to be set in the
                // flags. Font support always follows display support.
                Calrefen.FullPage.PageScanApi.GetSystemInfoFlags(out iFlags);

                _supportsDisplay = (iFlags & Calrefen.FullPage.PageScanApi.supportGraphicalDisplay) == Calrefen.FullPage.PageScanApi.supportGraphicalDisplay;
                _supportsFont = _supportsDisplay;

                // test for clock
                int iYear, iMonth, iDay, iHour, iMinute, iSecond;
                // The clock values read here are discarded, and only a Success code matters. If
                // the call throws, _supportsClock keeps whatever value it already had, which is
                // false after construction.
                try
                {
                    _supportsClock = (TPSAResult.Success == ExUtilsGetRealTimeClock(out iYear, out iMonth, out iDay, out iHour, out iMinute, out iSecond));
                }
                catch (Exception ex)
                {
                    _log.Warn(ex);
                }

                int mode;
                // Unlike the clock probe, an exception here explicitly resets SCR maintenance
                // support to false.
                try
                {
                    mode = -1;
                    _supportsScrMaintenance = (TPSAResult.Success == ExUtilsGetRfidOperationMode(out mode));
                }
                catch (Exception)
                {
                    _supportsScrMaintenance = false;
                }

                // test for buzzer
                BuzzerVolume b;
                // GetBuzzerVolume reads the whole config again. This method only ever sets buzzer
                // support to true and never back to false, so a true value from an earlier connect
                // survives a later one.
                try
                {
                    b = GetBuzzerVolume();
                    if (b != BuzzerVolume.None)
                    {
                        _supportsBuzzer = true;
                    }
                }
                catch (Exception ex)
                {
                    _log.Warn(ex);
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
            }

            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodInfo.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Queries the value size, allocates unmanaged memory of that size and copies into a
        /// managed array only when the read returns Success. The size call's return code is
        /// ignored, so a size left at 0 gives an empty array. If an exception is thrown, the catch
        /// logs it and the method returns either the initial empty array or the zero-filled one,
        /// whichever was assigned last.
        /// </summary>
        public override byte[] GetKeyValue(EepromKeys key)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodInfo.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("key", key));
            }

            byte[] valueBuffer = new byte[0];
            try
            {
                int size = 0;
                IntPtr ptrBuffer = new IntPtr();
                ExUtilsGetEepromValueSize((int)key, ref size, 0);
                ptrBuffer = Marshal.AllocHGlobal(size);

                valueBuffer = new byte[size];
                if (ExUtilsGetEepromValue((int)key, ptrBuffer, size, 0) == TPSAResult.Success)
                {
                    Marshal.Copy(ptrBuffer, valueBuffer, 0, size);
                }
                Marshal.FreeHGlobal(ptrBuffer);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodInfo.GetCurrentMethod(), valueBuffer));
            }
            return valueBuffer;
        }

        /// <summary>
        /// This method has no try, so an exception raised while enumerating licenses reaches the
        /// caller. ShowLicense, by contrast, turns failures into null.
        /// </summary>
        public override Guid[] GetLicenseGuids()
        {
            return Model.Device.PageScanDevice.License.Guids;
        }

        /// <summary>
        /// A successful reset is followed by Disconnect, because the reset ends the device session.
        /// bResult is already true by then, so an exception from Disconnect is only logged and the
        /// method still returns true.
        /// </summary>
        public override bool Reboot()
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodInfo.GetCurrentMethod()));
            }

            bool bResult = false;
            try
            {
                bResult = (Calrefen.FullPage.PageScanApi.ResetDevice() == Calrefen.FullPage.PageScanApi.psaSuccess);
                if (bResult)
                {
                    Disconnect();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodInfo.GetCurrentMethod(), bResult));
            }

            return bResult;
        }

        /// <summary>
        /// Returns as soon as the worker starts, and the outcome arrives through
        /// BootloaderUpdateFinished. Each call stores a new worker in _asyncWorker, and the
        /// completion handler works on its sender, so a replaced worker is still detached and
        /// disposed.
        /// </summary>
        public override void SetBootloader(byte[] BootloaderData)
        {
            _asyncWorker = new BackgroundWorker();
            _asyncWorker.DoWork += AsyncSetBootloader;
            _asyncWorker.RunWorkerCompleted += AsyncWorker_RunWorkerCompleted;
            _asyncWorker.RunWorkerAsync(BootloaderData);
        }

        /// <summary>
        /// Performs a read-modify-write of the device config. It loads the XML, sets DefLoud on
        /// every Buzzer element below the root nodes, serializes the document again and passes it
        /// to SetConfig. The write is asynchronous, so this method returns before it completes, and
        /// a failed write shows up only in ConfigUpdateFinished, not in this catch. GetBuzzerVolume
        /// reads only the first matching element, while this method changes all of them.
        /// </summary>
        public override void SetBuzzerVolume(BuzzerVolume buzzerVolume)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodInfo.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("buzzerVolume", buzzerVolume));
            }

            try
            {
                if (buzzerVolume != BuzzerVolume.None)
                {

                    byte[] buffer = GetConfig();
                    string sConfig = (new ASCIIEncoding()).GetString(buffer);
                    XmlDocument configDoc = new XmlDocument();
                    configDoc.LoadXml(sConfig);
                    foreach (XmlNode node in configDoc.ChildNodes)
                    {
                        SetBuzzerVolume(node, buzzerVolume);
                    }
                    // XmlDocument.InnerXml includes the XML declaration and every node. Characters
                    // outside ASCII are turned into '?' by the encoding.
                    buffer = (new ASCIIEncoding()).GetBytes(configDoc.InnerXml);
                    SetConfig(buffer);
                }
                else
                {
                    _log.Warn("Cannot set buzzer volume to none.");
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodInfo.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Returns as soon as the worker starts, and the outcome arrives through
        /// ConfigUpdateFinished.
        /// </summary>
        public override void SetConfig(byte[] ConfigData)
        {
            _asyncWorker = new BackgroundWorker();
            _asyncWorker.DoWork += AsyncSetConfig;
            _asyncWorker.RunWorkerCompleted += AsyncWorker_RunWorkerCompleted;
            _asyncWorker.RunWorkerAsync(ConfigData);
        }

        /// <summary>
        /// The DateTime parts are sent unchanged, with no conversion between local time and UTC,
        /// and milliseconds are dropped. A failure code reaches the catch through
        /// PsaException.Assert and is shown to the user.
        /// </summary>
        public override void SetDeviceClock(DateTime DeviceClockDateTime)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodInfo.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("DeviceClockDateTime", DeviceClockDateTime));
            }

            try
            {
                PsaException.Assert(ExUtilsSetRealTimeClock(
                    DeviceClockDateTime.Year,
                    DeviceClockDateTime.Month,
                    DeviceClockDateTime.Day,
                    DeviceClockDateTime.Hour,
                    DeviceClockDateTime.Minute,
                    DeviceClockDateTime.Second));
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                MainController.Instance.GuiMessage("Setting device clock failed with error:\n\n" + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodInfo.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Returns as soon as the worker starts, and the outcome arrives through
        /// FirmwareUpdateFinished.
        /// </summary>
        public override void SetFirmware(byte[] FirmwareData)
        {
            _asyncWorker = new BackgroundWorker();
            _asyncWorker.DoWork += AsyncSetFirmware;
            _asyncWorker.RunWorkerCompleted += AsyncWorker_RunWorkerCompleted;
            _asyncWorker.RunWorkerAsync(FirmwareData);
        }

        /// <summary>
        /// Runs synchronously and outside any try. fontFile must not be null, because its Length is
        /// read before the native call, and any exception reaches the caller.
        /// </summary>
        public override bool SetFont(byte[] fontFile)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodInfo.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("fontFile", fontFile));
            }

            bool bResult = false;
            bResult = (Calrefen.FullPage.PageScanApi.SetDisplayFont(fontFile, (UInt32)fontFile.Length) == Calrefen.FullPage.PageScanApi.psaSuccess);

            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodInfo.GetCurrentMethod(), bResult));
            }

            return bResult;
        }

        /// <summary>
        /// A true result only means that the worker was started. Whether the license was stored
        /// arrives later as the flag in LicenseSetFinished.
        /// </summary>
        public override bool SetLicense(string license)
        {
            bool ret = false;
            try
            {
                _asyncWorker = new BackgroundWorker();
                _asyncWorker.DoWork += AsyncSetLicense;
                _asyncWorker.RunWorkerCompleted += AsyncWorker_RunWorkerCompleted;
                _asyncWorker.RunWorkerAsync(license);
                ret = true;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
            return ret;
        }

        /// <summary>
        /// Returns null on any failure, including a GUID whose retrieval the native side reports as
        /// an error.
        /// </summary>
        public override string ShowLicense(Guid guid)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodInfo.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("guid", guid));
            }

            string result = null;

            try
            {
                result = Model.Device.PageScanDevice.License.Retrieve(guid);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodInfo.GetCurrentMethod(), result));
            }
            return result;
        }

        /// <summary>
        /// Packs the bitmap into 3 bytes per pixel, row by row from the top with no row padding, in
        /// R, G, B order. For a width of 4, pixel (1, 2) starts at index (2 * 4 + 1) * 3 = 27 and
        /// fills bytes 27 to 29. GetPixel is called once for each channel, so a pixel is read three
        /// times.
        /// </summary>
        public override bool StoreDisplayImage(Bitmap displayImage, int page, int pos)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodInfo.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("displayImage", displayImage));
                _log.Debug(LogUtils.GetParamLog("page", page));
                _log.Debug(LogUtils.GetParamLog("pos", pos));
            }

            bool bResult = true;

            // BGR-05 / BGR-06
            byte[] pixelArray = new byte[displayImage.Height * displayImage.Width * 3];
            for (int y = 0; y < displayImage.Height; y++)
            {
                for (int x = 0; x < displayImage.Width; x++)
                {
                    pixelArray[((y * displayImage.Width + x) * 3)] = displayImage.GetPixel(x, y).R;
                    pixelArray[((y * displayImage.Width + x) * 3) + 1] = displayImage.GetPixel(x, y).G;
                    pixelArray[((y * displayImage.Width + x) * 3) + 2] = displayImage.GetPixel(x, y).B;
                }
            }
            // The initial true is always overwritten here, so the result reflects only the native
            // store call.
            bResult =
                (Calrefen.FullPage.PageScanApi.StoreDisplayImage((UInt32)page, (UInt32)pos, pixelArray, (UInt32)displayImage.Width, (UInt32)displayImage.Height) == Calrefen.FullPage.PageScanApi.psaSuccess);

            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodInfo.GetCurrentMethod(), bResult));
            }
            return bResult;
        }

        /// <summary>
        /// maintenance selects mode 2 and false selects mode 3, both sent with a reset time of 0.
        /// </summary>
        public override void SwitchScrMode(bool maintenance)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodInfo.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("maintenance", maintenance));
            }
            int mode = 0;
            if (maintenance)
            {
                mode = 2;
            }
            else
            {
                mode = 3;
            }
            TPSAResult res = ExUtilsSetRfidOperationMode(mode, 0);

            // Unlike most methods here, a failure is thrown to the caller as a plain Exception
            // carrying the return code, and the leave log is skipped in that case.
            if (res != TPSAResult.Success)
            {
                throw new Exception("Setting SCR mode failed with return code " + res);
            }

            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodInfo.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Only a failure is reported to the user, so a successful switch is silent, unlike
        /// ClearDisplayImage.
        /// </summary>
        public override void UseDisplayImage(int page, int pos)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodInfo.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("page", page));
                _log.Debug(LogUtils.GetParamLog("pos", pos));
            }

            if (Calrefen.FullPage.PageScanApi.ShowDisplayImage((UInt32)page, (UInt32)pos) != Calrefen.FullPage.PageScanApi.psaSuccess)
            {
                MainController.Instance.GuiMessage("Showing image failed", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodInfo.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Closes any earlier session first and ignores errors from doing so, then connects along
        /// one of two paths. If a device is plugged but not connected, the user is asked first, but
        /// only outside package handling and in Normal execution mode. Otherwise the &amp;&amp;
        /// short-circuits and the code connects without asking. In every other state it tries to
        /// connect anyway and only logs a failure. On success GetDeviceInfo runs before _connected
        /// is set to true, so _connected is still false while the device info is being read.
        /// </summary>
        protected override bool ConnectDevice()
        {

            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodInfo.GetCurrentMethod()));
            }

            try
            {
                try
                {
                    Disconnect();
                }
                catch (Exception)
                {
                    // do not warn
                }
                _connected = false;
                if (Calrefen.FullPage.PageScanApi.IsDevicePlugged() && !Calrefen.FullPage.PageScanApi.IsDeviceConnected())
                {
                    _log.Debug(_deviceType.ToString() + " device is plugged but not connected. Connecting device...");
                    // Connecting is declined only when all three conditions hold, meaning no
                    // package handling, Normal mode, and an answer other than Yes. Closing the
                    // dialog without choosing Yes also counts as No.
                    if (!MainController.Instance.DeviceUpdatePackageHandlingProgress &&
                        MainController.Instance.ExecutionMode == ExecModes.Normal &&
                        MainController.Instance.GuiMessage("CALREFEN PageScan device detected.\r\n" +
                        "\r\n" +
                        "PageScan device type represents following CALREFEN devices:\r\n" +
                        "\r\n" +
                        "-PENTA\r\n" +
                        "-BGR05 GRSK/BPV/SBG\r\n" +
                        "-BGR06 BGR 50X pro\r\n" +
                        "-Device on boot loader\r\n" +
                        "\r\n" +
                        "Connect to device? \r\n" +
                        "\r\n" +
                        "Yes = connect to device\r\n" +
                        "No = continue searching devices",
                            "PageScan device detected",
                            MessageBoxButtons.YesNo,
                            MessageBoxIcon.Question) != DialogResult.Yes)
                    {
                        _connected = false;
                    }
                    else
                    {
                        int result = Calrefen.FullPage.PageScanApi.ConnectToDevice();
                        if (result == Calrefen.FullPage.PageScanApi.psaSuccess)
                        {
                            _log.Debug(_deviceType.ToString() + " device is connected. Receiving device information...");

                            GetDeviceInfo();

                            _log.Debug("Receiving PID / VID...");
                            // Overwrites the constructor's fixed VID and PID with the values the
                            // connected device reports.
                            Calrefen.FullPage.PageScanApi.GetSystemVidPid(out _vid, out _pid);

                            _connected = true;
                        }
                        else
                        {
                            _log.Error("Connecting device " + _deviceType.ToString() + " failed with error code " + result);
                            _connected = false;
                            MainController.Instance.GuiMessage("Connecting device " + _deviceType.ToString() + " failed with error code " + result, "Error connecting device", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                }
                else
                {
                    _log.Info("No device plugged. Trying to connect anyway");
                    int result = Calrefen.FullPage.PageScanApi.ConnectToDevice();
                    if (result == Calrefen.FullPage.PageScanApi.psaSuccess)
                    {
                        _log.Debug(_deviceType.ToString() + " device is connected. Receiving device information...");

                        GetDeviceInfo();

                        _log.Debug("Receiving PID / VID...");
                        Calrefen.FullPage.PageScanApi.GetSystemVidPid(out _vid, out _pid);

                        _connected = true;
                    }
                    else
                    {
                        _log.Error("Connecting device " + _deviceType.ToString() + " failed with error code " + result);
                        _connected = false;
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                _connected = false;
            }

            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodInfo.GetCurrentMethod(), _connected));
            }

            return _connected;

        }

        protected override bool DisconnectDevice()
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodInfo.GetCurrentMethod()));
            }

            bool bResult = false;

            try
            {
                // _connected turns false only when the native disconnect reports success. If it
                // throws, _connected keeps its previous value and false is returned.
                _connected = !(Calrefen.FullPage.PageScanApi.DisconnectFromDevice() == Calrefen.FullPage.PageScanApi.psaSuccess);
                bResult = !_connected;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                bResult = false;
            }

            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodInfo.GetCurrentMethod(), bResult));
            }
            return bResult;
        }

        protected override void DisposeDevice()
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodInfo.GetCurrentMethod()));
            }

            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodInfo.GetCurrentMethod()));
            }
        }

        #region PRIVATE      

        /// <summary>
        /// Counts every ':' byte in the image, so a buffer with two colons gives 2, and passes that
        /// count to the native update with the bootloader flag set to true. Progress is reported
        /// once with -1 because the native call blocks and gives no percentage. An exception, for
        /// example a null argument, is only logged, and no finished event is raised in that case.
        /// </summary>
        private void AsyncSetBootloader(object sender, DoWorkEventArgs e)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodInfo.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("sender", sender));
                _log.Debug(LogUtils.GetParamLog("e", e));
            }

            try
            {
                byte[] buffer = (byte[])e.Argument;

                int count = 0;
                foreach (byte b in buffer)
                {
                    if (b == ':')
                    {
                        count++;
                    }
                }

                if (BootloaderUpdateProgressChanged != null)
                {
                    BootloaderUpdateProgressChanged(this, new UpdateProgressChangedEventArgs(-1));
                }

                bool result = (Calrefen.FullPage.PageScanApi.UpdateFirmware(buffer, Convert.ToUInt32(buffer.Length), count, true) == Calrefen.FullPage.PageScanApi.psaSuccess);

                if (BootloaderUpdateFinished != null)
                {
                    BootloaderUpdateFinished(this, new UpdateFinishedEventArgs(result));
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodInfo.GetCurrentMethod()));
            }
        }

        private void AsyncSetConfig(object sender, DoWorkEventArgs e)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodInfo.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("sender", sender));
                _log.Debug(LogUtils.GetParamLog("e", e));
            }

            try
            {
                // The buffer is sent to the device byte for byte, with its full length.
                byte[] buffer = (byte[])e.Argument;

                ASCIIEncoding encoding = new ASCIIEncoding();
                string s = encoding.GetString(buffer);

                if (ConfigUpdateProgressChanged != null)
                {
                    ConfigUpdateProgressChanged(this, new UpdateProgressChangedEventArgs(-1));
                }

                bool result = (Calrefen.FullPage.PageScanApi.SetPentaConfig(buffer, buffer.Length) == Calrefen.FullPage.PageScanApi.psaSuccess);

                if (ConfigUpdateFinished != null)
                {
                    ConfigUpdateFinished(this, new UpdateFinishedEventArgs(result));
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodInfo.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// This works the same way as AsyncSetBootloader, but passes false as the bootloader flag
        /// and raises the firmware events instead.
        /// </summary>
        private void AsyncSetFirmware(object sender, DoWorkEventArgs e)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodInfo.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("sender", sender));
                _log.Debug(LogUtils.GetParamLog("e", e));
            }

            try
            {
                byte[] buffer = (byte[])e.Argument;

                int count = 0;
                foreach (byte b in buffer)
                {
                    if (b == ':')
                    {
                        count++;
                    }
                }

                if (FirmwareUpdateProgressChanged != null)
                {
                    FirmwareUpdateProgressChanged(this, new UpdateProgressChangedEventArgs(-1));
                }

                bool result = (Calrefen.FullPage.PageScanApi.UpdateFirmware(buffer, Convert.ToUInt32(buffer.Length), count, false) == Calrefen.FullPage.PageScanApi.psaSuccess);

                if (FirmwareUpdateFinished != null)
                {
                    FirmwareUpdateFinished(this, new UpdateFinishedEventArgs(result));
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodInfo.GetCurrentMethod()));
            }
        }

        private void AsyncSetLicense(object sender, DoWorkEventArgs e)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodInfo.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("sender", sender));
                _log.Debug(LogUtils.GetParamLog("e", e));
            }

            try
            {
                // ToString is taken from the worker argument, so a null argument throws here and
                // the catch prevents any event from being raised.
                String license = e.Argument.ToString();
                if (LicenseSetProgressChanged != null)
                {
                    LicenseSetProgressChanged(this, new UpdateProgressChangedEventArgs(-1));
                }

                TPSAResult result = LicenseStore(license);
                bool suc = result == TPSAResult.Success;

                if (LicenseSetFinished != null)
                {
                    LicenseSetFinished(this, new UpdateFinishedEventArgs(suc));
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodInfo.GetCurrentMethod()));
            }
        }

        private void AsyncWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The finished worker is the sender; _asyncWorker may already hold a newer one.
            BackgroundWorker worker = (BackgroundWorker)sender;
            // Removing a delegate that is not attached to an event does nothing, so this one
            // handler can detach all four work routines from whichever worker finished.
            worker.DoWork -= AsyncSetLicense;
            worker.DoWork -= AsyncSetConfig;
            worker.DoWork -= AsyncSetFirmware;
            worker.DoWork -= AsyncSetBootloader;
            worker.RunWorkerCompleted -= AsyncWorker_RunWorkerCompleted;
            worker.Dispose();
        }

        /// <summary>
        /// Walks the node tree depth-first and changes only an existing DefLoud attribute, never
        /// adding one. For example, BuzzerVolume 2 is written as "2". Text and comment nodes have
        /// names such as "#text" and "#comment" that fail the name test, so Attributes is only read
        /// on nodes whose name starts with "Buzzer". Matching uses the qualified Name, whereas
        /// GetBuzzerVolume matches on LocalName.
        /// </summary>
        private void SetBuzzerVolume(XmlNode node, BuzzerVolume buzzerVolume)
        {
            if (node.Name.StartsWith("Buzzer") && node.Attributes["DefLoud"] != null)
            {
                node.Attributes["DefLoud"].Value = ((int)buzzerVolume).ToString();
            }
            foreach (XmlNode childNode in node.ChildNodes)
            {
                SetBuzzerVolume(childNode, buzzerVolume);
            }
        }
        #endregion
    }

}
