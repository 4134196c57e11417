using System.Reflection;
using Calrefen.TORMEREX.Utils.Utils;
using log4net;

namespace Calrefen.TORMEREX
{
    /// <summary>
    /// An image sensor.
    /// </summary>
    public class TORMEREXImager : TORMEREXDeviceModule
    {
        /// <summary>
        /// Initializes a new instance of the TORMEREXImager class.
        /// </summary>
        /// <param name="Device">TORMEREXDevice object.</param>
        /// <param name="Index">Index of the image sensor.</param>
        public TORMEREXImager(TORMEREXDevice Device, int Index)
            : base(Device)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodInfo.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("Device",Device));
                _log.Debug(LogUtils.GetParamLog("Index",Index));
            }
            System.IntPtr phHandle = DDevApiNative.TORMEREXCreateImagerHandle(this.Device.Handle, Index);
            Helper.ThrowIfNull(phHandle);
            Handle = phHandle;
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodInfo.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Gets the next available image from the device.
        /// </summary>
        /// <param name="scanImage">[out] Scan image.</param>
        /// <returns>True if an image was read into scanImage; false if none was read.</returns>
        internal bool GetImage(ScanImage scanImage)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodInfo.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("scanImage",scanImage));
            }
            // Any status other than Succeeded (such as no pending image) reads as false.
            bool result = Helper.ConvertInt2Result(DDevApiNative.TORMEREXGetImage(Handle, scanImage.Handle)) == TORMEREXResult.Succeeded;
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodInfo.GetCurrentMethod(),result));
            }
            return result;
        }
        private static readonly ILog _log = LogManager.GetLogger(typeof(TORMEREXImager));
    }
}
