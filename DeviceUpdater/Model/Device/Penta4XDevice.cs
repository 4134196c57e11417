/*
 * Manages a Penta 4X device on top of DDevApiDevice. The constructor fixes its identity and
 * capability flags; ConnectDevice and GetDeviceInfo then adjust the firmware-dependent flags from
 * the version the base class reads. License calls go through _device: GetLicenseGuids lists stored
 * licenses, ShowLicense fetches one license's text, and SetLicense stores a signed license on a
 * BackgroundWorker held in _asyncWorker, reporting through LicenseSetProgressChanged and
 * LicenseSetFinished. Barcode firmware is written on its own thread and reports through the base
 * class firmware notifications.
 */
using Calrefen.TORMEREX;
using DeviceUpdater.Controller;
using DeviceUpdater.Utils;
using Calrefen.TORMEREX.Utils.Utils;
using log4net;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Threading;

namespace DeviceUpdater.Model.Device {
    /// <summary>
    /// A class for management of a Penta 4X device.
    /// </summary>
    internal class Penta4XDevice : DDevApiDevice {
        private static readonly ILog _log = LogManager.GetLogger(typeof(Penta4XDevice));

        /// <summary>
        /// Event being fired when the license update finished.
        /// </summary>
        public override event EventHandler<UpdateFinishedEventArgs> LicenseSetFinished;

        /// <summary>
        /// Event being fired when the license update progress has changed.
        /// </summary>
        public override event EventHandler<UpdateProgressChangedEventArgs> LicenseSetProgressChanged;

        /// <summary>
        /// Creates new instance of Penta4XDevice class.
        /// </summary>
        public Penta4XDevice() : base("PENTA\\*", "PENTA\\") {
            // Device type, name, IDs and the capability flags below are fixed per instance; only
            // the stream and barcode update flags are changed later, from the firmware version.
            _deviceType = CalrefenDeviceTypes.Penta4XDevice;

            _deviceTypeNames                = new string[] { "PENTA Scanner 4X" };
            _vid                            = 0x1ACA;
            _pid                            = 0x0205;

            // Bootloader, EEPROM, reboot and license support are on, and serial numbers are
            // expected; configuration, firmware, display, font, clock and SCR maintenance are
            // reported as unsupported.
            _supportsConfigGet              = false;
            _supportsConfigSet              = false;
            _supportsFirmware               = false;
            _supportsBootloader             = true;
            _supportsEeprom                 = true;
            _supportsDisplay                = false;
            _supportsFont                   = false;
            _supportsClock                  = false;
            _supportsScrMaintenance         = false;
            _hasSerialNumber                = true;
            _supportsReboot                 = true;
            _supportsLicense                = true;

            _firmwareFileExtension          = "fw";
            _configFileExtension            = "xml";
            _canValidateConfigurationFile   = false; //There is no XML-Schema to validate the XML-file from the device.
        }

        /// <inheritdoc/>
        protected override bool ConnectDevice() {
            if(_log.IsDebugEnabled) {
                _log.Debug(LogUtils.GetEnterLog(MethodInfo.GetCurrentMethod()));
            }

            // The base class connects and fills _firmwareMajorHex and _firmwareMinorHex, which the
            // check below reads.
            bool result = base.ConnectDevice();

            // The minor version is held as hex text, so "2F" becomes 47 and "35" becomes 53.
            int firmwareMinor = Convert.ToInt32(_firmwareMinorHex, 16);
            if(result) {
                // Any major version other than this literal enables stream updates; with this
                // major, the minor must be at least 47, so "2E" (46) leaves the flag unchanged and
                // "2F" (47) sets it. The flag is never cleared here.
                if(_firmwareMajorHex != "11110101" || firmwareMinor >= 47) {
                    _supportsFirmwareStreamUpdate = true;
                }
            }

            return result;
        }

        /// <inheritdoc/>
        public override void GetDeviceInfo() {
            // The base class may set _supportsBarcodeFirmwareUpdate; this override can only turn
            // it off.
            base.GetDeviceInfo();

            int firmwareMinor = Convert.ToInt32(_firmwareMinorHex, 16);
            if(_supportsBarcodeFirmwareUpdate) {
                // Support is kept only for this exact major with minor at least 53: minor "35"
                // (53) keeps it, "34" (52) clears it, and any other major clears it.
                if(!(_firmwareMajorHex == "11110101" && firmwareMinor >= 53)) {
                    _supportsBarcodeFirmwareUpdate = false;
                }                
            }
        }

        /// <inheritdoc/>
        public override Guid[] GetLicenseGuids() {
            if(_log.IsDebugEnabled) {
                _log.Debug(LogUtils.GetEnterLog(MethodInfo.GetCurrentMethod()));
            }

            List<Guid> guidCollection = new List<Guid>();

            // The GUIDs come back in the dictionary's enumeration order, and the array is empty
            // when no license is stored.
            foreach(var license in _device.Licenses) {
                guidCollection.Add(license.Key);
            }
            Guid[] result = guidCollection.ToArray();

            if(_log.IsDebugEnabled) {
                _log.Debug(LogUtils.GetLeaveLog(MethodInfo.GetCurrentMethod(), result));
            }

            return result;
        }

        /// <inheritdoc/>
        public override string ShowLicense(Guid guid) {
            if(_log.IsDebugEnabled) {
                _log.Debug(LogUtils.GetEnterLog(MethodInfo.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("guid", guid));
            }

            string result = null;
            try {
                // Any failure is logged and yields null instead of an exception, so callers must
                // handle a null text.
                result = _device.RetrieveBulkLicense(guid);
            }
            catch(Exception ex) {
                _log.Error(ex);
            }

            if(_log.IsDebugEnabled) {
                _log.Debug(LogUtils.GetLeaveLog(MethodInfo.GetCurrentMethod(), result));
            }

            return result;
        }

        /// <inheritdoc/>
        public override bool SetLicense(string license) {
            if(_log.IsDebugEnabled) {
                _log.Debug(LogUtils.GetEnterLog(MethodInfo.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("license", license));
            }

            bool result = false;
            try {
                //Set the license asynchronously.
                _asyncWorker = new BackgroundWorker();
                _asyncWorker.DoWork += AsyncSetLicense;
                _asyncWorker.RunWorkerCompleted += AsyncWorker_RunWorkerCompleted;
                _asyncWorker.RunWorkerAsync(license);     //Perform the update asynchronously.
                // True means only that the worker started; whether the license was stored is
                // reported later through LicenseSetFinished.
                result = true;
            }
            catch(Exception ex) {
                _log.Error(ex);
            }

            if(_log.IsDebugEnabled) {
                _log.Debug(LogUtils.GetLeaveLog(MethodInfo.GetCurrentMethod(), result));
            }

            return result;
        }

        ///<inheritdoc/>
        public override void SetBarcodeFirmware(byte[] barcodeFirmwareData) {
            if(_log.IsDebugEnabled) {
                _log.Debug(LogUtils.GetEnterLog(MethodInfo.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("barcodeFirmwareData", barcodeFirmwareData));
            }

            //Set the barcode-firmware asynchronously.
            Thread barcodeFirmwareUpdateThread = new Thread(delegate () {
                try {
                    NotifyFirmwareUpdateProgressChanged(new UpdateProgressChangedEventArgs(0));
                    TORMEREXDevice.ProgressHandler callback = OnFirmwareProgress;
                    TORMEREXDeviceData devicedata = new TORMEREXDeviceData();
                    devicedata.FirmwareBcr = barcodeFirmwareData;
                    // The flag limits UpdateDeviceData to the barcode firmware field, leaving
                    // other device data alone.
                    devicedata.Flags = TORMEREXDeviceDataFlag.FirmwareBcr;
                    // The reboot choice is read when the thread runs, not when the method is
                    // called.
                    devicedata.Reboot = _rebootAfterFirmwareUpdate;
                    _device.UpdateDeviceData(devicedata, callback);
                    NotifyFirmwareUpdateFinished(new UpdateFinishedEventArgs(true));
                }
                catch(Exception ex) {
                    _log.Error(ex);
                    NotifyFirmwareUpdateFinished(new UpdateFinishedEventArgs(false));
                }
            });
            // A new Thread is a foreground thread by default, so the process stays alive until the
            // update ends.
            barcodeFirmwareUpdateThread.Name = "FirmwareUpdateThread";
            barcodeFirmwareUpdateThread.Start();

            if(_log.IsDebugEnabled) {
                _log.Debug(LogUtils.GetLeaveLog(MethodInfo.GetCurrentMethod()));
            }
        }

        /// <inheritdoc/>
        public override void SwitchScrMode(bool maintenance) {
            if(_log.IsDebugEnabled) {
                _log.Debug(LogUtils.GetEnterLog(MethodInfo.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("maintenance", maintenance));
            }

            // True switches the RFID operating mode to Maintenance, false to LeaveMaintenance; the
            // setter on _device does the switch.
            if(maintenance) {
                _device.RfidOperatingMode = TORMEREXRfidOperatingMode.Maintenance;
            }
            else {
                _device.RfidOperatingMode = TORMEREXRfidOperatingMode.LeaveMaintenance;
            }

            if(_log.IsDebugEnabled) {
                _log.Debug(LogUtils.GetLeaveLog(MethodInfo.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Asynchronous procedure for setting the license.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The arguments for the asynchronous call (the license).</param>
        private void AsyncSetLicense(object sender, DoWorkEventArgs e) {
            if(_log.IsDebugEnabled) {
                _log.Debug(LogUtils.GetEnterLog(MethodInfo.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("sender", sender));
                _log.Debug(LogUtils.GetParamLog("e", e));
            }

            try {
                // A null argument throws here; the outer catch logs it and neither license event
                // is raised.
                string license = e.Argument.ToString();

                // Only a single progress value of -1 is sent, before the store; no further
                // progress follows.
                if(LicenseSetProgressChanged != null) {
                    LicenseSetProgressChanged(this, new UpdateProgressChangedEventArgs(-1));
                }

                bool result = false;
                // A failed store is swallowed here and becomes a false result, so
                // LicenseSetFinished still fires and reports the failure.
                try {
                    _device.StoreSignedLicense(license);
                    result = true;
                }
                catch {
                }

                // Both events are raised on the worker's thread pool thread, so UI handlers must
                // marshal to their own thread.
                if(LicenseSetFinished != null) {
                    LicenseSetFinished(this, new UpdateFinishedEventArgs(result));
                }
            }
            catch(Exception ex) {
                _log.Error(ex);
            }
        }

        /// <summary>The called method when the asynchronous guid update process finishes.</summary>
        /// <param name="sender"> The sender object.</param>
        /// <param name="e"> The asynchronous event arguments.</param>
        private void AsyncWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            // The finished worker is the sender; _asyncWorker may already hold a newer one.
            BackgroundWorker worker = (BackgroundWorker)sender;
            // Unhooking both handlers and disposing the sender leaves no reference from the
            // finished worker to this device.
            worker.DoWork -= AsyncSetLicense;
            worker.RunWorkerCompleted -= AsyncWorker_RunWorkerCompleted;
            worker.Dispose();
        }
    }
}
