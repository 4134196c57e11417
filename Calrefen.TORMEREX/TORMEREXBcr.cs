using System.Reflection;
using Calrefen.TORMEREX.Utils.Utils;
using log4net;

namespace Calrefen.TORMEREX
{
    /// <summary>
    /// A barcode scanner.
    /// </summary>
    public class TORMEREXBcr : TORMEREXDeviceModule
    {
        /// <summary>
        /// Initializes a new instance of the TORMEREXBcr class.
        /// </summary>
        /// <param name="Device">TORMEREXDevice object.</param>
        /// <param name="Index">Index of the barcode scanner.</param>
        public TORMEREXBcr(TORMEREXDevice Device, int Index)
            : base(Device)
        {
            // Guarding on IsDebugEnabled avoids building log strings when debug logging is off.
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodInfo.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("Device",Device));
                _log.Debug(LogUtils.GetParamLog("Index",Index));
            }
            // The native handle is created against the parent device's handle, so the base
            // constructor must have run and the device must already be open.
            System.IntPtr phHandle = DDevApiNative.TORMEREXCreateBcrHandle(this.Device.Handle, Index);
            // A null handle means the reader at this index could not be opened; throwing here
            // keeps Handle from ever holding a null pointer.
            Helper.ThrowIfNull(phHandle);
            Handle = phHandle;
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodInfo.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Reads barcode data from the device.
        /// </summary>
        /// <param name="bcrData">[out] Barcode data.</param>
        /// <returns>True if a barcode was read into bcrData; false if none was read.</returns>
        internal bool ReadBcr(Calrefen.TORMEREX.BarcodeData bcrData)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodInfo.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("bcrData",bcrData));
            }
            // The native call writes into the buffer behind bcrData.Handle, so the caller must
            // supply a live result object; any status other than Succeeded (such as an empty
            // queue) reads as false, so a drain loop ends there.
            bool result = Helper.ConvertInt2Result(DDevApiNative.TORMEREXReadBcr(Handle, bcrData.Handle)) == TORMEREXResult.Succeeded;
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodInfo.GetCurrentMethod(),result));
            }
            return result;
        }

        /// <summary>
        /// Gets the index of the barcode scanner.
        /// </summary>
        internal int Index
        {
            get
            {
                if (_log.IsDebugEnabled)
                {
                    _log.Debug(LogUtils.GetEnterLog(MethodInfo.GetCurrentMethod()));
                }
                // The index is read back from the device each time rather than cached from the
                // constructor argument.
                int result = GetPropertyInt(Property.Barcode.Index);
                if (_log.IsDebugEnabled)
                {
                    _log.Debug(LogUtils.GetLeaveLog(MethodInfo.GetCurrentMethod(),result));
                }
                return result;
            }
        }

        /// <summary>
        /// Sets the number of barcodes the reader keeps queued until they are read.
        /// </summary>
        internal int QueueSize
        {
            set
            {
                if (_log.IsDebugEnabled)
                {
                    _log.Debug(LogUtils.GetEnterLog(MethodInfo.GetCurrentMethod()));
                    _log.Debug(LogUtils.GetParamLog("value",value));
                }
                SetProperty(Property.Barcode.QueueSize, value);
                if (_log.IsDebugEnabled)
                {
                    _log.Debug(LogUtils.GetLeaveLog(MethodInfo.GetCurrentMethod()));
                }
            }
        }

        /// <summary>
        /// Gets the type of the barcode engine.
        /// </summary>
        public TORMEREXBcrEngineType BcrEngineType
        {
            get
            {
                if (_log.IsDebugEnabled)
                {
                    _log.Debug(LogUtils.GetEnterLog(MethodInfo.GetCurrentMethod()));
                }
                TORMEREXBcrEngineType result = (TORMEREXBcrEngineType)GetPropertyInt(Property.Barcode.BcrEngineType);
                if (_log.IsDebugEnabled)
                {
                    _log.Debug(LogUtils.GetLeaveLog(MethodInfo.GetCurrentMethod(),result));
                }
                return result;
            }
        }

        /// <summary>
        /// Gets the name of the barcode engine.
        /// </summary>
        public string BcrEngineName
        {
            get
            {
                if (_log.IsDebugEnabled)
                {
                    _log.Debug(LogUtils.GetEnterLog(MethodInfo.GetCurrentMethod()));
                }
                string result = GetPropertyString(Property.Barcode.BcrEngineName);
                if (_log.IsDebugEnabled)
                {
                    _log.Debug(LogUtils.GetLeaveLog(MethodInfo.GetCurrentMethod(),result));
                }
                return result;
            }
        }

        /// <summary>
        /// Gets the firmware version of the barcode engine.
        /// </summary>
        public string FirmwareVersion
        {
            get
            {
                if (_log.IsDebugEnabled)
                {
                    _log.Debug(LogUtils.GetEnterLog(MethodInfo.GetCurrentMethod()));
                }
                string result = GetPropertyString(Property.Barcode.BcrFwVersion);
                if (_log.IsDebugEnabled)
                {
                    _log.Debug(LogUtils.GetLeaveLog(MethodInfo.GetCurrentMethod(),result));
                }
                return result;
            }
        }
        private static readonly ILog _log = LogManager.GetLogger(typeof(TORMEREXBcr));
    }
}
