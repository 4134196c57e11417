/*
 * Defines the common base for the updater's devices: subclasses supply the hardware-specific
 * abstract members and fill the protected identity, version and capability fields, which read-only
 * properties expose. Connect, Disconnect and Dispose call the subclass's device step and add
 * handling of an optional RFID reader around it. The reader is chosen from _vid and _pid when the
 * device connects. SetRfidConfig sends hex-encoded APDU commands taken from an XML document to
 * that reader on a BackgroundWorker, and reports progress and the final result through the
 * RfidConfig events. The static Create maps a device-type value to a new concrete subclass
 * instance.
 */
using log4net;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using DeviceUpdater.Utils;
using Calrefen.TORMEREX.Utils.Utils;

namespace DeviceUpdater.Model.Device
{
    /// <summary>
    /// Implements ICalrefenDevice; the RFID reader field, the RFID config events and the connect,
    /// disconnect and dispose ordering live here, while everything abstract is per device.
    /// </summary>
    public abstract class CalrefenDevice : ICalrefenDevice, IDisposable
    {
        /// <summary>
        /// Static, so one logger is shared by all subclasses, and its name is this base type rather
        /// than the concrete subclass.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// String fields start as empty strings, so the properties return "" rather than null until
        /// a subclass fills them.
        /// </summary>
        protected string _api = "";
        protected string _apiCompileDateTime = "";
        protected string _apiMajor = "";
        protected string _apiMinor = "";
        protected bool _canValidateConfigurationFile = true;
        /// <summary>
        /// Default file extensions are "xml", "ldr" and "lic"; a subclass replaces them where its
        /// files differ, and the barcode firmware extension stays empty unless set.
        /// </summary>
        protected string _configFileExtension = "xml";
        protected string _firmwareCompileDateTime = "";
        protected string _firmwareFileExtension = "ldr";
        protected string _firmwareMajor = "";
        protected string _firmwareMajorHex = "";
        protected string _firmwareMinor = "";
        protected string _firmwareMinorHex = "";
        protected string _barcodeFirmwareVersion = "";
        protected string _barcodeEngineName = "";
        protected string _barcodeFirmwareFileExtension = "";
        protected bool _hasSerialNumber = true;
        protected string _licenseFileExtension = "lic";
        protected string _pcbRev = "";
        protected string _prodId = "";
        protected string _serialNo = "";

        /// <summary>
        /// Holds only the worker from the latest SetRfidConfig call; earlier workers are still
        /// cleaned up by the completion handler through their sender.
        /// </summary>
        protected BackgroundWorker _asyncWorker;

        /// <summary>
        /// Nothing in this class sets this flag, so Connected reports only what a subclass stores
        /// here.
        /// </summary>
        protected bool _connected;

        protected CalrefenDeviceTypes _deviceType;

        protected int _pid;

        /// <summary>
        /// Null until ConnectRfidReader gets a reader from the factory for this device's _vid and
        /// _pid; it stays set after a failed reader connect and after Disconnect.
        /// </summary>
        protected RfidReader _rfidReader;
        /// <summary>
        /// Capability flags default to false, so a feature counts as unsupported unless a subclass
        /// turns it on.
        /// </summary>
        protected bool _supportsBootloader;
        protected bool _supportsBuzzer;
        protected bool _supportsClock;
        protected bool _supportsConfigGet;
        protected bool _supportsConfigSet;
        protected bool _supportsDisplay;
        protected bool _supportsEeprom;
        protected bool _supportsFirmware;
        protected bool _supportsFont;
        protected bool _supportsLicense;
        protected bool _supportsReboot;
        protected bool _supportsScrMaintenance;
        protected bool _supportsFirmwareStreamUpdate;
        protected bool _supportsBarcodeFirmwareUpdate;
        /// <summary>
        /// Must hold the device's vendor id, together with _pid, by the time ConnectDevice returns
        /// true, because ConnectRfidReader reads both right after.
        /// </summary>
        protected int _vid;

        protected CalrefenDevice()
        {
            
        }

        public abstract event EventHandler<UpdateFinishedEventArgs> BootloaderUpdateFinished;

        public abstract event EventHandler<UpdateProgressChangedEventArgs> BootloaderUpdateProgressChanged;

        public abstract event EventHandler<UpdateFinishedEventArgs> ConfigUpdateFinished;

        /// <summary>
        /// Unlike the abstract events, the RFID config events are raised by this base class, from
        /// AsyncSetRfidConfig on the background worker's thread.
        /// </summary>
        public event EventHandler<UpdateFinishedEventArgs> RfidConfigUpdateFinished;

        public abstract event EventHandler<UpdateProgressChangedEventArgs> ConfigUpdateProgressChanged;

        public event EventHandler<UpdateProgressChangedEventArgs> RfidConfigUpdateProgressChanged;

        public abstract event EventHandler<UpdateFinishedEventArgs> FirmwareUpdateFinished;

        public abstract event EventHandler<UpdateProgressChangedEventArgs> FirmwareUpdateProgressChanged;

        public abstract event EventHandler<UpdateFinishedEventArgs> LicenseSetFinished;

        public abstract event EventHandler<UpdateProgressChangedEventArgs> LicenseSetProgressChanged;

        public string Api
        {
            get { return _api; }
        }

        public string ApiCompileDateTime
        {
            get { return _apiCompileDateTime; }
        }

        public string ApiMajor
        {
            get { return _apiMajor; }
        }

        public string ApiMinor
        {
            get { return _apiMinor; }
        }

        public bool CanValidateConfigurationFile
        {
            get { return _canValidateConfigurationFile; }
        }

        public string ConfigurationFileExtension
        {
            get { return _configFileExtension; }
        }

        public bool Connected
        {
            get { return _connected; }
        }

        public CalrefenDeviceTypes DeviceType
        {
            get { return _deviceType; }
        }

        public string FirmwareCompileDateTime
        {
            // The Replace makes one pass that merges each pair of spaces into one, so "a  b"
            // becomes "a b" and "a   b" (three spaces) becomes "a  b".
            get { return _firmwareCompileDateTime.Replace("  ", " "); }
        }

        public string FirmwareFileExtension
        {
            get { return _firmwareFileExtension; }
        }

        public string FirmwareMajor
        {
            get { return _firmwareMajor; }
        }

        public string FirmwareMajorHex
        {
            get { return _firmwareMajorHex; }
        }

        public string FirmwareMinor
        {
            get { return _firmwareMinor; }
        }

        public string FirmwareMinorHex
        {
            get { return _firmwareMinorHex; }
        }

        public bool HasRfidReader
        {
            // True whenever a reader object exists, even if connecting to it threw, so it does not
            // mean the reader is connected.
            get { return _rfidReader != null; }
        }

        public bool HasSerialNumber
        {
            get { return _hasSerialNumber; }
        }

        public string LicenseFileExtension
        {
            get { return _licenseFileExtension; }
        }

        public string PcbRev
        {
            get { return _pcbRev; }
        }

        public int Pid
        {
            get { return _pid; }
        }

        public string ProdId
        {
            get { return _prodId; }
        }

        public string SerialNo
        {
            get { return _serialNo; }
        }

        public bool SupportsBootloader
        {
            get { return _supportsBootloader; }
        }

        public bool SupportsBuzzer
        {
            get { return _supportsBuzzer; }
        }

        public bool SupportsClock
        {
            get { return _supportsClock; }
        }

        public bool SupportsConfigGet
        {
            get { return _supportsConfigGet; }
        }

        public bool SupportsConfigSet
        {
            get { return _supportsConfigSet; }
        }

        public bool SupportsDisplay
        {
            get { return _supportsDisplay; }
        }

        public bool SupportsEeprom
        {
            get { return _supportsEeprom; }
        }

        public bool SupportsFirmware
        {
            get { return _supportsFirmware; }
        }

        public bool SupportsFont
        {
            get { return _supportsFont; }
        }

        public bool SupportsLicense
        {
            get { return _supportsLicense; }
        }

        public bool SupportsReboot
        {
            get { return _supportsReboot; }
        }

        public bool SupportsScrMaintenance
        {
            get { return _supportsScrMaintenance; }
        }

        public bool SupportsFirmwareStreamUpdate
        {
            get { return _supportsFirmwareStreamUpdate; }
        }

        public bool SupportsBarcodeFirmwareUpdate
        {
            get { return _supportsBarcodeFirmwareUpdate; }
        }

        public string BarcodeFirmwareVersion
        {
            get { return _barcodeFirmwareVersion; }
        }

        public string BarcodeFirmwareEngine
        {
            get { return _barcodeEngineName; }
        }

        public string BarcodeFirmwareFileExtension
        {
            get { return _barcodeFirmwareFileExtension; }
        }

        public int Vid
        {
            get { return _vid; }
        }

        public abstract void ClearDisplayImage(int page, int pos);

        public abstract BuzzerVolume GetBuzzerVolume();

        public abstract byte[] GetConfig();

        public abstract DateTime GetDeviceClock();

        public abstract void GetDeviceInfo();

        public abstract byte[] GetKeyValue(EepromKeys key);

        public abstract Guid[] GetLicenseGuids();

        public abstract bool Reboot();

        /// <summary>
        /// The default does nothing, so calling it on a device type that does not override it is
        /// silently ignored; the same holds for SetFirmwareStream.
        /// </summary>
        public virtual void SetBarcodeFirmware(byte[] barcodeFirmwareData)
        {
        }

        public abstract void SetBootloader(byte[] bootloaderData);

        public abstract void SetBuzzerVolume(BuzzerVolume buzzerVolume);

        public abstract void SetConfig(byte[] configData);

        public abstract void SetDeviceClock(DateTime deviceClockDateTime);

        public abstract void SetFirmware(byte[] firmwareData);

        public virtual void SetFirmwareStream(FileStream firmwareFileStream)
        {
        }

        public abstract bool SetFont(byte[] fontData);

        public abstract bool SetLicense(string license);

        public abstract string ShowLicense(Guid guid);

        public abstract bool StoreDisplayImage(Bitmap displayImage, int page, int pos);

        public abstract void SwitchScrMode(bool maintenance);

        public abstract void UseDisplayImage(int page, int pos);

        /// <summary>
        /// Runs on the worker thread. It expects e.Argument to be an XDocument with
        /// RfidConfig/Apdus/Apdu elements, each holding a hex CommandBytes value. Any exception,
        /// such as a missing element, bad hex or a reader error, is logged and turns the final
        /// result into failure; commands already sent stay sent.
        /// </summary>
        private void AsyncSetRfidConfig(object sender, DoWorkEventArgs e)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("sender", sender));
                _log.Debug(LogUtils.GetParamLog("e", e));
            }

            // Starts true, so a device without an RFID reader reports success without sending
            // anything.
            bool bConfigSet = true;

            try
            {
                var xdRfidConfig = (XDocument) e.Argument;
                if ((_rfidReader != null))
                {
                    // Reconnects the reader if it was disconnected since Connect, for example by
                    // Disconnect.
                    if (!_rfidReader.IsConnected())
                        _rfidReader.Connect();

                    var xApdus = xdRfidConfig.Element(XName.Get("RfidConfig"))
                                             .Element(XName.Get("Apdus"));
                    // Counts commands from 1, so the progress reported after the last command is
                    // exactly 100.
                    int nApduCommandIndex = 0;
                    foreach (var xApdu in xApdus.Elements(XName.Get("Apdu")))
                    {
                        nApduCommandIndex++;
                        _log.Info("Sending APDU command to rfid reader \"" + _rfidReader.ReaderName + "\": " +
                                  xApdu.Element(XName.Get("Name")));
                        string apduString = xApdu.Element(XName.Get("CommandBytes")).Value;
                        // Parses two hex digits at each even index: "00A4" gives bytes 0x00 and
                        // 0xA4. For an odd length such as "00A", Substring(2, 2) throws, so the
                        // run ends as a failure.
                        var apdu =
                            Enumerable.Range(0, apduString.Length)
                                      .Where(x => x%2 == 0)
                                      .Select(x => Convert.ToByte(apduString.Substring(x, 2), 16))
                                      .ToArray();

                        _rfidReader.SendApdu(apdu);

                        // The float cast avoids integer division: for the 2nd of 4 commands,
                        // 2/4f*100 gives 50, while integer division would give 0 for every command
                        // but the last. The Apdu elements are recounted on each step.
                        if (RfidConfigUpdateProgressChanged != null)
                            RfidConfigUpdateProgressChanged(this,
                                                            new UpdateProgressChangedEventArgs(
                                                                (int)
                                                                (((float) nApduCommandIndex/
                                                                  xApdus.Elements(XName.Get("Apdu")).Count())*100)));
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                bConfigSet = false;
            }

            // Raised on every path, including after an exception, so subscribers always get one
            // finished event; it fires on the worker thread before RunWorkerCompleted.
            if (RfidConfigUpdateFinished != null)
                RfidConfigUpdateFinished(this, new UpdateFinishedEventArgs(bConfigSet));

            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodBase.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Unhooks both handlers and disposes the finished worker, so each worker is used for a
        /// single run.
        /// </summary>
        private void AsyncWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The finished worker is the sender; _asyncWorker may already hold a newer one.
            BackgroundWorker worker = (BackgroundWorker)sender;
            worker.DoWork -= AsyncSetRfidConfig;
            worker.RunWorkerCompleted -= AsyncWorker_RunWorkerCompleted;
            worker.Dispose();
        }

        /// <summary>
        /// The RFID reader is touched only after the device itself connected; a reader failure is
        /// only logged, and the return value reflects ConnectDevice alone.
        /// </summary>
        public bool Connect()
        {
            bool result = ConnectDevice();

            if (result)
                ConnectRfidReader();

            return result;
        }

        protected abstract bool ConnectDevice();

        /// <summary>
        /// A null result from the factory means this vid/pid pair has no reader, and that is
        /// reported as false. The caller ignores this result.
        /// </summary>
        private bool ConnectRfidReader()
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
            }

            var result = false;
            try
            {
                _rfidReader = RfidReaderFactory.CreateRfidReader(_vid, _pid);
                result = _rfidReader != null;

                if (_rfidReader != null)
                    _rfidReader.Connect();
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
        /// The reader is disconnected only if the device disconnect succeeded; the reader's result
        /// does not affect the return value.
        /// </summary>
        public bool Disconnect()
        {
            bool result = DisconnectDevice();
            if (result)
                DisconnectRfidReader();

            return result;
        }

        protected abstract bool DisconnectDevice();

        private bool DisconnectRfidReader()
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodBase.GetCurrentMethod()));
            }

            // Starts true, so a missing or already disconnected reader counts as success, and only
            // an exception from Disconnect makes it false.
            var result = true;
            try
            {
                if (_rfidReader != null && _rfidReader.IsConnected())
                {
                    _rfidReader.Disconnect();
                    result = true;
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
        /// Releases the reader before the device; _rfidReader is not cleared, so HasRfidReader
        /// still returns true afterwards.
        /// </summary>
        public void Dispose()
        {
            DisposeRfidReader();
            DisposeDevice();
        }

        private void DisposeRfidReader()
        {
            if (_rfidReader != null)
                _rfidReader.Dispose();
        }

        protected abstract void DisposeDevice();

        /// <summary>
        /// Runs the configuration in the background and returns at once; results arrive only
        /// through RfidConfigUpdateProgressChanged and RfidConfigUpdateFinished. Each call replaces
        /// _asyncWorker; the completion handler disposes the worker that finished.
        /// </summary>
        public void SetRfidConfig(XDocument rfidConfig)
        {
            _asyncWorker = new BackgroundWorker();
            _asyncWorker.DoWork += AsyncSetRfidConfig;
            _asyncWorker.RunWorkerCompleted += AsyncWorker_RunWorkerCompleted;
            // The document reaches AsyncSetRfidConfig as e.Argument. A null document reports
            // success when there is no reader; when there is one, it fails when its first element
            // is read.
            _asyncWorker.RunWorkerAsync(rfidConfig);
        }

        /// <summary>
        /// Each call returns a new instance. Device types without a case fall to default and return
        /// null, so callers must check the result before use.
        /// </summary>
        public static CalrefenDevice Create(CalrefenDeviceTypes deviceType)
        {
            CalrefenDevice device = null;
            switch (deviceType)
            {
                case CalrefenDeviceTypes.SwipeReaderDevice:
                    device = new SwipeReaderDevice();
                    break;
                case CalrefenDeviceTypes.CompositeDeviceBgr04:
                    device = new CompositeDeviceBgr04();
                    break;
                case CalrefenDeviceTypes.PageScanDevice:
                    device = new PageScanDevice();
                    break;
                case CalrefenDeviceTypes.QueueBusterDevice:
                    device = new QueueBusterDevice();
                    break;
                case CalrefenDeviceTypes.IconDevice:
                    device = new IconDevice();
                    break;
                case CalrefenDeviceTypes.CalrefenSmartCardReaderDevice:
                    device = new CalrefenSmartCardReaderDevice();
                    break;
                case CalrefenDeviceTypes.DDevApiSwipeReaderDevice:
                    device = new DDevApiSwipeReaderDevice();
                    break;
                case CalrefenDeviceTypes.Id1Scanner:
                    device = new Id1Device();
                    break;
                case CalrefenDeviceTypes.Penta4XDevice:
                    device = new Penta4XDevice();
                    break;
                default:
                    break;
            }

            return device;
        }
    }
}
