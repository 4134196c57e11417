/*
 * Drives one card swipe reader for a device updater, reaching it through a vendor USB API
 * (ApiIntf) or, when TryVcom is set, first through a virtual COM port (MPR8200Vcom_ApiIntf) that
 * it switches into vendor mode. ConnectDevice opens the device and may ask the user before it
 * reads version data through GetDeviceInfo. SetBootloader, SetFirmware and SetConfig each start a
 * fresh BackgroundWorker whose DoWork method makes the blocking API call, and
 * AsyncWorker_RunWorkerCompleted unhooks and disposes it. Bootloader and firmware writes hand
 * _updateInfoHandler to the API, and its progress and finished events are raised again as this
 * object's firmware events. Failures of the blocking calls are reported directly.
 */
using System;
using System.Reflection;
using log4net;
using Calrefen.SwipeReaderVcomAPI;
using Calrefen.SwipeReaderDevAPI;
using System.ComponentModel;
using System.Threading;
using System.Drawing;
using DeviceUpdater.Utils;
using Calrefen.TORMEREX.Utils.Utils;
using DeviceUpdater.Controller;
using System.Windows.Forms;
namespace DeviceUpdater.Model.Device
{
	public class SwipeReaderDevice : CalrefenDevice
	{
		private readonly static ILog _log;

		/// <summary>
		/// USB product and vendor IDs used when the reader is in VCOM mode; the inherited _pid and
		/// _vid hold the IDs for vendor mode.
		/// </summary>
		protected int _vCom_PID;

		protected int _vCom_VID;

		/// <summary>
		/// Passed to ApiIntf.UpdateFirmwareExDotNet for bootloader and firmware writes; its two
		/// events are subscribed once, in the constructor, for the lifetime of this instance.
		/// </summary>
		private SwipeReaderUpdateInfoHandler _updateInfoHandler;

		public override event EventHandler<UpdateFinishedEventArgs> BootloaderUpdateFinished;

		public override event EventHandler<UpdateProgressChangedEventArgs> BootloaderUpdateProgressChanged;

		public override event EventHandler<UpdateFinishedEventArgs> ConfigUpdateFinished;

		public override event EventHandler<UpdateProgressChangedEventArgs> ConfigUpdateProgressChanged;

		public override event EventHandler<UpdateFinishedEventArgs> FirmwareUpdateFinished;

		public override event EventHandler<UpdateProgressChangedEventArgs> FirmwareUpdateProgressChanged;

		public override event EventHandler<UpdateFinishedEventArgs> LicenseSetFinished;

		public override event EventHandler<UpdateProgressChangedEventArgs> LicenseSetProgressChanged;

		public int VCOM_PID => this._vCom_PID;

		/// <summary>
		/// When false, ConnectDevice never calls VComOpen and tries only the vendor-mode open.
		/// </summary>
		public bool TryVcom
		{
			get;
			set;
		}

		public int VCOM_VID => this._vCom_VID;

		static SwipeReaderDevice()
		{
			SwipeReaderDevice._log = LogManager.GetLogger(typeof(SwipeReaderDevice));
		}

		public SwipeReaderDevice()
		{
			// The VCOM IDs and the vendor-mode IDs differ, so the reader enumerates under a
			// different identity in each mode.
			this._vCom_PID = 0x001D;
			this._vCom_VID = 0x0744;
			this._updateInfoHandler = new SwipeReaderUpdateInfoHandler();
			this._deviceType = CalrefenDeviceTypes.SwipeReaderDevice;
			this._vid = 0x1AC2;
			this._pid = 0x0030;
			// Capability flags read by the base class; the false ones match the members below that
			// throw NotImplementedException, except EEPROM, which is flagged true while
			// GetKeyValue throws.
			this._supportsConfigGet = true;
			this._supportsConfigSet = true;
			this._supportsFirmware = true;
			this._supportsBootloader = true;
			this._supportsEeprom = true;
			this._supportsFont = false;
			this._supportsDisplay = false;
			this._supportsClock = false;
			this._supportsScrMaintenance = false;
			this._hasSerialNumber = true;
			this._supportsReboot = true;
			this._supportsLicense = false;
			// Subscribing here rather than per update keeps a single handler registration however
			// many updates run.
			this._updateInfoHandler.FirmwareUpdateProgressChanged += new EventHandler<UpdateProgressChangedEventArgs>(this.UpdateInfoHandler_FirmwareUpdateProgressChanged);
			this._updateInfoHandler.FirmwareUpdateFinished += new EventHandler<UpdateFinishedEventArgs>(this.UpdateInfoHandler_FirmwareUpdateFinished);
		}

		/// <summary>
		/// Runs on the worker thread with the bootloader image in e.Argument. It raises progress 0,
		/// then blocks in the API call with the bootloader flag set to true. Success is reported
		/// only through _updateInfoHandler, whose events surface as FirmwareUpdateFinished and
		/// FirmwareUpdateProgressChanged. A false return raises BootloaderUpdateFinished(false). If
		/// the argument is null, progress 0 is still raised, then Length throws and the exception
		/// is only logged, so no finished event follows.
		/// </summary>
		private void AsyncSetBootloader(object sender, DoWorkEventArgs e)
		{
			if (SwipeReaderDevice._log.IsDebugEnabled)
			{
				SwipeReaderDevice._log.Debug(LogUtils.GetEnterLog(MethodInfo.GetCurrentMethod()));
				SwipeReaderDevice._log.Debug(LogUtils.GetParamLog("sender", sender));
				SwipeReaderDevice._log.Debug(LogUtils.GetParamLog("e", e));
			}
			try
			{
				byte[] bootloaderData = (byte[])e.Argument;
				if (this.BootloaderUpdateProgressChanged != null)
				{
					this.BootloaderUpdateProgressChanged(this, new UpdateProgressChangedEventArgs(0));
				}
				bool result = ApiIntf.UpdateFirmwareExDotNet(bootloaderData, bootloaderData.Length, true, this._updateInfoHandler, new OptionalData());
				if (!result && this.BootloaderUpdateFinished != null)
				{
					this.BootloaderUpdateFinished(this, new UpdateFinishedEventArgs(result));
				}
			}
			catch (Exception exception)
			{
				SwipeReaderDevice._log.Error(exception);
			}
			if (SwipeReaderDevice._log.IsDebugEnabled)
			{
				SwipeReaderDevice._log.Debug(LogUtils.GetLeaveLog(MethodInfo.GetCurrentMethod()));
			}
		}

		/// <summary>
		/// Unlike the bootloader and firmware paths, the configuration call reports no progress
		/// through the handler. ConfigUpdateFinished is raised with the result whether it is true
		/// or false, but not when an exception is thrown.
		/// </summary>
		private void AsyncSetConfig(object sender, DoWorkEventArgs e)
		{
			if (SwipeReaderDevice._log.IsDebugEnabled)
			{
				SwipeReaderDevice._log.Debug(LogUtils.GetEnterLog(MethodInfo.GetCurrentMethod()));
				SwipeReaderDevice._log.Debug(LogUtils.GetParamLog("sender", sender));
				SwipeReaderDevice._log.Debug(LogUtils.GetParamLog("e", e));
			}
			try
			{
				byte[] configData = (byte[])e.Argument;
				if (this.ConfigUpdateProgressChanged != null)
				{
					this.ConfigUpdateProgressChanged(this, new UpdateProgressChangedEventArgs(-1));
				}
				bool result = ApiIntf.UpdateConfiguration(configData, configData.Length);
				if (this.ConfigUpdateFinished != null)
				{
					this.ConfigUpdateFinished(this, new UpdateFinishedEventArgs(result));
				}
			}
			catch (Exception exception)
			{
				SwipeReaderDevice._log.Error(exception);
			}
			if (SwipeReaderDevice._log.IsDebugEnabled)
			{
				SwipeReaderDevice._log.Debug(LogUtils.GetLeaveLog(MethodInfo.GetCurrentMethod()));
			}
		}

		/// <summary>
		/// Same flow as AsyncSetBootloader with the bootloader flag false and an initial progress
		/// of -1. LogHelper.UpdateStart is stamped just before the blocking call, and only on this
		/// path.
		/// </summary>
		private void AsyncSetFirmware(object sender, DoWorkEventArgs e)
		{
			if (SwipeReaderDevice._log.IsDebugEnabled)
			{
				SwipeReaderDevice._log.Debug(LogUtils.GetEnterLog(MethodInfo.GetCurrentMethod()));
				SwipeReaderDevice._log.Debug(LogUtils.GetParamLog("sender", sender));
				SwipeReaderDevice._log.Debug(LogUtils.GetParamLog("e", e));
			}
			try
			{
				byte[] firmwareData = (byte[])e.Argument;
				if (this.FirmwareUpdateProgressChanged != null)
				{
					this.FirmwareUpdateProgressChanged(this, new UpdateProgressChangedEventArgs(-1));
				}
				LogHelper.UpdateStart = DateTime.Now;
				bool result = ApiIntf.UpdateFirmwareExDotNet(firmwareData, firmwareData.Length, false, this._updateInfoHandler, new OptionalData());
				if (!result && this.FirmwareUpdateFinished != null)
				{
					this.FirmwareUpdateFinished(this, new UpdateFinishedEventArgs(result));
				}
			}
			catch (Exception exception)
			{
				SwipeReaderDevice._log.Error(exception);
			}
			if (SwipeReaderDevice._log.IsDebugEnabled)
			{
				SwipeReaderDevice._log.Debug(LogUtils.GetLeaveLog(MethodInfo.GetCurrentMethod()));
			}
		}

		private void AsyncWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// The finished worker is the sender; _asyncWorker may already hold a newer one.
			BackgroundWorker worker = (BackgroundWorker)sender;
			// All three DoWork handlers are removed because the completed worker does not record
			// which one it ran; removing a delegate that was never added does nothing.
			worker.DoWork -= new DoWorkEventHandler(this.AsyncSetConfig);
			worker.DoWork -= new DoWorkEventHandler(this.AsyncSetFirmware);
			worker.DoWork -= new DoWorkEventHandler(this.AsyncSetBootloader);
			worker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(this.AsyncWorker_RunWorkerCompleted);
			worker.Dispose();
		}

		public override void ClearDisplayImage(int page, int pos)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Returns _connected, which every branch and the catch set explicitly. A prior session is
		/// closed first, and any error from that is ignored.
		/// </summary>
		protected override bool ConnectDevice()
		{
			if (SwipeReaderDevice._log.IsDebugEnabled)
			{
				SwipeReaderDevice._log.Debug(LogUtils.GetEnterLog(MethodInfo.GetCurrentMethod()));
			}
			try
			{
				try
				{
					this.Disconnect();
				}
				catch (Exception)
				{
				}
				// Short-circuit evaluation decides the path: with TryVcom false, or when VComOpen
				// fails, the vendor-mode open is tried. Only a successful VComOpen leads to the
				// VCOM branch below.
				if (!this.TryVcom || !MPR8200Vcom_ApiIntf.VComOpen(this._vCom_VID, this._vCom_PID))
				{
					if (ApiIntf.OpenDevice(this._vid, this._pid))
					{
						// The prompt is shown only when no update package is being handled and the
						// execution mode is Normal. In every other case the device is connected
						// without asking.
						if (MainController.Instance.DeviceUpdatePackageHandlingProgress || MainController.Instance.ExecutionMode != ExecModes.Normal || MainController.Instance.GuiMessage("CALREFEN SwipeReader device detected.\r\n\r\nSwipeReader device type represents following CALREFEN devices:\r\n\r\n-MPR\r\n-mini MPR\r\n-IDenty chrom\r\n-NEPTUN chrom\r\n-Keyboard\r\n-TabletKiosk\r\n-BGR04 GRSK/BPV/SBG\r\n\r\nConnect to device? \r\n\r\nYes = connect to device\r\nNo = continue searching devices", "SwipeReader device detected", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
						{
							SwipeReaderDevice._log.Debug(string.Concat(this._deviceType.ToString(), " device connected. Receiving device information..."));
							this.GetDeviceInfo();
							this._connected = true;
						}
						else
						{
							// A declined vendor-mode device is closed again so that the search can
							// move on with no handle left open.
							ApiIntf.CloseDevice();
							this._connected = false;
						}
					}
					else
					{
						this._connected = false;
					}
				}
				else
				{
					SwipeReaderDevice._log.Debug(string.Concat(this._deviceType.ToString(), " device detected in VCOM mode. Switching to vendor mode..."));
					if (MainController.Instance.DeviceUpdatePackageHandlingProgress || MainController.Instance.ExecutionMode != ExecModes.Normal || MainController.Instance.GuiMessage("CALREFEN SwipeReader device detected.\r\n\r\nSwipeReader device type represents following CALREFEN devices:\r\n\r\n-MPR\r\n-mini MPR\r\n-IDenty chrom\r\n-NEPTUN chrom\r\n-Keyboard\r\n-TabletKiosk\r\n-BGR04 GRSK/BPV/SBG\r\n\r\nConnect to device? \r\n\r\nYes = connect to device\r\nNo = continue searching devices", "SwipeReader device detected", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
					{
						// After this request the VCOM port is closed and the reader has to be
						// reopened under the vendor-mode IDs, which the polling loop below does.
						MPR8200Vcom_ApiIntf.VComGotoVendorMode();
						SwipeReaderDevice._log.Debug("Closing VCOM port");
						MPR8200Vcom_ApiIntf.VComClose();
						int pollInterval = 1000;
						int timeout = 90000;
						int waited = 0;
						this._connected = false;
						SwipeReaderDevice._log.Debug("Try " + (timeout / 1000) + " seconds to connect to " + this._deviceType + " device in vendor mode");
						// Polls once per second (pollInterval) for up to 90 seconds (timeout), because the
						// device re-enumerates after leaving VCOM mode and cannot be opened at
						// once. The sleep comes before each attempt, so the first open is tried
						// after 1 second and the last after 90, giving at most 90 attempts. If
						// none succeeds, _connected stays false.
						while (waited < timeout)
						{
							Thread.Sleep(pollInterval);
							waited += pollInterval;
							if (ApiIntf.OpenDevice(this._vid, this._pid))
							{
								SwipeReaderDevice._log.Debug(string.Concat(this._deviceType.ToString(), " device connected. Receiving device information..."));
								this.GetDeviceInfo();
								this._connected = true;
								break;
							}
						}
					}
					else
					{
						// Declining in VCOM mode only closes the port and leaves the reader in
						// VCOM mode.
						SwipeReaderDevice._log.Debug("Closing VCOM port");
						MPR8200Vcom_ApiIntf.VComClose();
						this._connected = false;
					}
				}
			}
			catch (Exception exception)
			{
				SwipeReaderDevice._log.Error(exception);
				this._connected = false;
			}
			if (SwipeReaderDevice._log.IsDebugEnabled)
			{
				SwipeReaderDevice._log.Debug(LogUtils.GetLeaveLog(MethodInfo.GetCurrentMethod(), this._connected));
			}
			return this._connected;
		}

		/// <summary>
		/// Closes whichever channel is open, checking VCOM first; an open vendor-mode device is
		/// reset before it is closed. _connected becomes the inverse of the close result. If
		/// neither channel is open, _connected is left unchanged and the result is !_connected. For
		/// example, nothing open with _connected false returns true. Returns false on an exception.
		/// </summary>
		protected override bool DisconnectDevice()
		{
			if (SwipeReaderDevice._log.IsDebugEnabled)
			{
				SwipeReaderDevice._log.Debug(LogUtils.GetEnterLog(MethodInfo.GetCurrentMethod()));
			}
			bool result = false;
			try
			{
				if (!MPR8200Vcom_ApiIntf.VComIsOpen())
				{
					if (ApiIntf.IsDeviceOpen())
					{
						ApiIntf.Reset();
						this._connected = !ApiIntf.CloseDevice();
					}
				}
				else
				{
					this._connected = !MPR8200Vcom_ApiIntf.VComClose();
				}
				result = !this._connected;
			}
			catch (Exception exception)
			{
				SwipeReaderDevice._log.Error(exception);
				result = false;
			}
			if (SwipeReaderDevice._log.IsDebugEnabled)
			{
				SwipeReaderDevice._log.Debug(LogUtils.GetLeaveLog(MethodInfo.GetCurrentMethod(), result));
			}
			return result;
		}

		/// <summary>
		/// Holds no resources of its own and only writes the enter and leave trace.
		/// </summary>
		protected override void DisposeDevice()
		{
			if (SwipeReaderDevice._log.IsDebugEnabled)
			{
				SwipeReaderDevice._log.Debug(LogUtils.GetEnterLog(MethodInfo.GetCurrentMethod()));
			}
			if (SwipeReaderDevice._log.IsDebugEnabled)
			{
				SwipeReaderDevice._log.Debug(LogUtils.GetLeaveLog(MethodInfo.GetCurrentMethod()));
			}
		}

		/// <summary>
		/// Returns None instead of throwing, unlike SetBuzzerVolume.
		/// </summary>
		public override BuzzerVolume GetBuzzerVolume()
		{
			return BuzzerVolume.None;
		}

		/// <summary>
		/// Reads configuration in two steps: RequestConfiguration reports the size, then
		/// TransmitConfiguration fills a buffer of exactly that size. The boolean results of both
		/// calls are ignored. A reported size of 0 yields an empty array, and null is returned only
		/// when an exception is thrown.
		/// </summary>
		public override byte[] GetConfig()
		{
			if (SwipeReaderDevice._log.IsDebugEnabled)
			{
				SwipeReaderDevice._log.Debug(LogUtils.GetEnterLog(MethodInfo.GetCurrentMethod()));
			}
			byte[] configData = null;
			try
			{
				int size = 0;
				ApiIntf.RequestConfiguration(out size);
				configData = new byte[size];
				ApiIntf.TransmitConfiguration(configData);
			}
			catch (Exception exception)
			{
				SwipeReaderDevice._log.Error(exception);
				configData = null;
			}
			if (SwipeReaderDevice._log.IsDebugEnabled)
			{
				SwipeReaderDevice._log.Debug(LogUtils.GetLeaveLog(MethodInfo.GetCurrentMethod(), configData));
			}
			return configData;
		}

		public override DateTime GetDeviceClock()
		{
			throw new NotImplementedException();
		}

		public override void GetDeviceInfo()
		{
			if (SwipeReaderDevice._log.IsDebugEnabled)
			{
				SwipeReaderDevice._log.Debug(LogUtils.GetEnterLog(MethodInfo.GetCurrentMethod()));
			}
			try
			{
				bool firmwareRead = false;
				int retries = 0;
				TAPIInfo apiInfo = new TAPIInfo();
				TFwInfo fwInfo = new TFwInfo();
				ApiIntf.GetAPIVersion(apiInfo);
				firmwareRead = ApiIntf.GetFirmwareVersion(fwInfo);
				// Retries up to 10 more times at 100 ms intervals, so 11 calls over about one
				// second. When every call fails, the version fields below are still filled from
				// the unfilled fwInfo.
				while (!firmwareRead && retries < 10)
				{
					SwipeReaderDevice._log.Error("ApiIntf.GetFirmwareVersion() failed");
					Thread.Sleep(100);
					firmwareRead = ApiIntf.GetFirmwareVersion(fwInfo);
					retries++;
				}
				// The X format gives uppercase hex padded to eight digits. For example, 0x01020304
				// becomes "01020304" and 0x105 becomes "00000105".
				this._firmwareMajorHex = string.Format("{0:X}", fwInfo.FirmwareVersion).PadLeft(8, '0');
				this._firmwareMinorHex = string.Format("{0:X}", fwInfo.FirmwareNumber).PadLeft(8, '0');
				// Only the major value's top hex byte selects the display form. "01020304" does
				// not start with "00", so both values are shown in hex. "00000105" does, so both
				// are shown in decimal, and the major becomes "261". The minor follows the major's
				// choice even when its own top byte differs.
				if (!string.Format("{0:X}", fwInfo.FirmwareVersion).PadLeft(8, '0').StartsWith("00"))
				{
					this._firmwareMajor = this._firmwareMajorHex;
					this._firmwareMinor = this._firmwareMinorHex;
				}
				else
				{
					this._firmwareMajor = fwInfo.FirmwareVersion.ToString();
					this._firmwareMinor = fwInfo.FirmwareNumber.ToString();
				}
				this._firmwareCompileDateTime = string.Concat(fwInfo.CompileDate, " ", fwInfo.CompileTime);
				// The API name is fixed rather than read from apiInfo; the version and compile
				// fields are taken from it.
				this._api = "MPR8200DevAPI";
				this._apiMajor = apiInfo.APIVersion.ToString();
				this._apiMinor = apiInfo.APINumber.ToString();
				this._apiCompileDateTime = string.Concat(apiInfo.CompileDate, " ", apiInfo.CompileTime);
			}
			catch (Exception exception)
			{
				SwipeReaderDevice._log.Error(exception);
			}
			if (SwipeReaderDevice._log.IsDebugEnabled)
			{
				SwipeReaderDevice._log.Debug(LogUtils.GetLeaveLog(MethodInfo.GetCurrentMethod()));
			}
		}

		public override byte[] GetKeyValue(EepromKeys key)
		{
			throw new NotImplementedException();
		}

		public override Guid[] GetLicenseGuids()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Returns false without resetting when no vendor-mode device is open, which includes a
		/// reader held only over VCOM. A successful reset is followed by Disconnect, since the
		/// reader restarts.
		/// </summary>
		public override bool Reboot()
		{
			if (SwipeReaderDevice._log.IsDebugEnabled)
			{
				SwipeReaderDevice._log.Debug(LogUtils.GetEnterLog(MethodInfo.GetCurrentMethod()));
			}
			bool result = false;
			try
			{
				if (ApiIntf.IsDeviceOpen())
				{
					result = ApiIntf.Reset();
				}
				if (result)
				{
					this.Disconnect();
				}
			}
			catch (Exception exception)
			{
				SwipeReaderDevice._log.Error(exception);
			}
			if (SwipeReaderDevice._log.IsDebugEnabled)
			{
				SwipeReaderDevice._log.Debug(LogUtils.GetLeaveLog(MethodInfo.GetCurrentMethod(), result));
			}
			return result;
		}

		/// <summary>
		/// Returns at once, and the outcome arrives through the events. Each call replaces
		/// _asyncWorker with a new worker, and the completed handler uses its sender, so
		/// overlapping calls each dispose their own worker.
		/// </summary>
		public override void SetBootloader(byte[] bootloaderData)
		{
			this._asyncWorker = new BackgroundWorker();
			this._asyncWorker.DoWork += new DoWorkEventHandler(this.AsyncSetBootloader);
			this._asyncWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.AsyncWorker_RunWorkerCompleted);
			this._asyncWorker.RunWorkerAsync(bootloaderData);
		}

		public override void SetBuzzerVolume(BuzzerVolume buzzerVolume)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Same worker pattern as SetBootloader. Completion is reported only through
		/// ConfigUpdateFinished.
		/// </summary>
		public override void SetConfig(byte[] configData)
		{
			this._asyncWorker = new BackgroundWorker();
			this._asyncWorker.DoWork += new DoWorkEventHandler(this.AsyncSetConfig);
			this._asyncWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.AsyncWorker_RunWorkerCompleted);
			this._asyncWorker.RunWorkerAsync(configData);
		}

		public override void SetDeviceClock(DateTime deviceClockDateTime)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Same worker pattern. On success, completion comes from _updateInfoHandler through
		/// UpdateInfoHandler_FirmwareUpdateFinished.
		/// </summary>
		public override void SetFirmware(byte[] firmwareData)
		{
			this._asyncWorker = new BackgroundWorker();
			this._asyncWorker.DoWork += new DoWorkEventHandler(this.AsyncSetFirmware);
			this._asyncWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.AsyncWorker_RunWorkerCompleted);
			this._asyncWorker.RunWorkerAsync(firmwareData);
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

		public override bool StoreDisplayImage(Bitmap displayImage, int page, int pos)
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
		/// Runs for both firmware and bootloader writes, since both use _updateInfoHandler. It
		/// raises the event again with this device as the sender and passes the same arguments
		/// object on unchanged.
		/// </summary>
		private void UpdateInfoHandler_FirmwareUpdateFinished(object sender, UpdateFinishedEventArgs e)
		{
			if (SwipeReaderDevice._log.IsDebugEnabled)
			{
				SwipeReaderDevice._log.Debug(LogUtils.GetEnterLog(MethodInfo.GetCurrentMethod()));
				SwipeReaderDevice._log.Debug(LogUtils.GetParamLog("sender", sender));
				SwipeReaderDevice._log.Debug(LogUtils.GetParamLog("e", e));
			}
			if (this.FirmwareUpdateFinished != null)
			{
				this.FirmwareUpdateFinished(this, e);
			}
			if (SwipeReaderDevice._log.IsDebugEnabled)
			{
				SwipeReaderDevice._log.Debug(LogUtils.GetLeaveLog(MethodInfo.GetCurrentMethod()));
			}
		}

		/// <summary>
		/// Forwards the handler's progress with this device as the sender. These reports follow the
		/// -1 or 0 raised before the blocking call and may arrive on the API's calling thread.
		/// </summary>
		private void UpdateInfoHandler_FirmwareUpdateProgressChanged(object sender, UpdateProgressChangedEventArgs e)
		{
			if (SwipeReaderDevice._log.IsDebugEnabled)
			{
				SwipeReaderDevice._log.Debug(LogUtils.GetEnterLog(MethodInfo.GetCurrentMethod()));
				SwipeReaderDevice._log.Debug(LogUtils.GetParamLog("sender", sender));
				SwipeReaderDevice._log.Debug(LogUtils.GetParamLog("e", e));
			}
			if (this.FirmwareUpdateProgressChanged != null)
			{
				this.FirmwareUpdateProgressChanged(this, e);
			}
			if (SwipeReaderDevice._log.IsDebugEnabled)
			{
				SwipeReaderDevice._log.Debug(LogUtils.GetLeaveLog(MethodInfo.GetCurrentMethod()));
			}
		}
	}
}
