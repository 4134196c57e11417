using System.Reflection;
using Calrefen.TORMEREX.Utils.Utils;
using log4net;

namespace Calrefen.TORMEREX
{
    /// <summary>
    /// A magnetic stripe reader.
    /// </summary>
    internal class Msr : TORMEREXDeviceModule
    {
        /// <summary>
        /// Initializes a new instance of the Msr class.
        /// </summary>
        /// <param name="Device">TORMEREXDevice object.</param>
        /// <param name="Index">Index of the magnetic stripe reader.</param>
        internal Msr(TORMEREXDevice Device, int Index)
            : base(Device)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodInfo.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("Device",Device));
                _log.Debug(LogUtils.GetParamLog("Index",Index));
            }
            System.IntPtr phHandle = DDevApiNative.TORMEREXCreateMsrHandle(this.Device.Handle, Index);
            Helper.ThrowIfNull(phHandle);
            Handle = phHandle;
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodInfo.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Reads magnetic stripe data from the device.
        /// </summary>
        /// <param name="msrData">[out] Magnetic stripe data.</param>
        /// <returns>True if data was read into msrData; false if none was read.</returns>
        internal bool ReadMsr(MsrData msrData)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetEnterLog(MethodInfo.GetCurrentMethod()));
                _log.Debug(LogUtils.GetParamLog("msrData",msrData));
            }
            // Any status other than Succeeded (such as an empty queue) reads as false.
            bool result = Helper.ConvertInt2Result(DDevApiNative.TORMEREXReadMsr(Handle, msrData.Handle)) == TORMEREXResult.Succeeded;
            if (_log.IsDebugEnabled)
            {
                _log.Debug(LogUtils.GetLeaveLog(MethodInfo.GetCurrentMethod(),result));
            }
            return result;
        }
        private static readonly ILog _log = LogManager.GetLogger(typeof(Msr));
    }
}
