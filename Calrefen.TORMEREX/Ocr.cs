using System.Reflection;
using Calrefen.TORMEREX.Utils.Utils;
using log4net;

namespace Calrefen.TORMEREX
{
    /// <summary>
    /// An OCR reader.
    /// </summary>
    internal class Ocr : TORMEREXDeviceModule
    {
        /// <summary>
        /// Initializes a new instance of the Ocr class.
        /// </summary>
        /// <param name="Device">TORMEREXDevice object.</param>
        /// <param name="Index">Index of the OCR reader.</param>
        internal Ocr(TORMEREXDevice Device, int Index)
            : base(Device)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodInfo.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("Device",Device));
                _log.Debug(LogUtils.GetParamLog("Index",Index));
            }
            System.IntPtr phHandle = DDevApiNative.TORMEREXCreateOcrHandle(this.Device.Handle, Index);
            Helper.ThrowIfNull(phHandle);
            Handle = phHandle;
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodInfo.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Reads OCR data from the device.
        /// </summary>
        /// <param name="ocrData">[out] OCR data.</param>
        /// <returns>True if data was read into ocrData; false if none was read.</returns>
        internal bool ReadOcr(OcrData ocrData)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodInfo.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("ocrData",ocrData));
            }
            // Any status other than Succeeded (such as an empty queue) reads as false.
            bool result = Helper.ConvertInt2Result(DDevApiNative.TORMEREXReadOcr(Handle, ocrData.Handle)) == TORMEREXResult.Succeeded;
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodInfo.GetCurrentMethod(),result));
            }
            return result;
        }
        private static readonly ILog _log = LogManager.GetLogger(typeof(Ocr));
    }
}
