using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Calrefen.TORMEREX
{
    internal class Helper
    {
        /// <summary>
        /// Fixed at false and never assigned here, so Debug always returns false.
        /// </summary>
        private static bool _debug = false;

        #region "constants"

        // timeout values
        /// <summary>
        /// Milliseconds, so thread joins wait 5000 ms and event waits 100 ms.
        /// </summary>
        internal static readonly int TIMEOUT_THREAD_JOIN = 5 * 1000;
        internal static readonly int TIMEOUT_WAIT_FOR_EVENT = 100;

        // component index values
        /// <summary>
        /// Index 0 selects the first component of each kind when no index is given.
        /// </summary>
        internal static readonly int INDEX_DEFAULT_BARCODE = 0;
        internal static readonly int INDEX_DEFAULT_MSR = 0;
        internal static readonly int INDEX_DEFAULT_OCR = 0;
        internal static readonly int INDEX_DEFAULT_IMAGER = 0;
        #endregion

        internal static bool Debug { get { return _debug; } }

        /// <summary>
        /// Writes two lowercase hex digits per byte, so { 0x0A, 0xFF } becomes "0aff". An empty
        /// array gives an empty string.
        /// </summary>
        internal static string ByteArrayToString(byte[] ba)
        {
            StringBuilder hex = new StringBuilder(ba.Length * 2);
            foreach (byte b in ba)
                hex.AppendFormat("{0:x2}", b);
            return hex.ToString();
        }

        /// <summary>
        /// Reads the native buffer as an ANSI string up to its terminating zero byte.
        /// </summary>
        internal static string ConvertNativePtr2String(IntPtr ptr)
        {
            return Marshal.PtrToStringAnsi(ptr);
        }

        internal static TORMEREXResult ConvertInt2Result(int intResult)
        {
            TORMEREXResult result = TORMEREXResult.Failed;
            try
            {
                // An enum cast does not check its value, so an integer that names no TORMEREXResult
                // member passes through unchanged and still compares unequal to Succeeded.
                result = (TORMEREXResult)intResult;
            }
            catch (Exception)
            {
                result = TORMEREXResult.Failed;
            }
            return result;
        }

        /// <summary>
        /// Any code other than Succeeded becomes a TORMEREXException that carries the converted result.
        /// </summary>
        internal static void ThrowIfFail(int intResult)
        {
            TORMEREXResult result = ConvertInt2Result(intResult);
            if (result != TORMEREXResult.Succeeded)
                throw new TORMEREXException(result);
        }

        internal static void ThrowIfFail(TORMEREXResult result)
        {
            if (result != TORMEREXResult.Succeeded)
                throw new TORMEREXException(result);
        }

        /// <summary>
        /// A null native handle is reported as a TORMEREXException with no result code.
        /// </summary>
        internal static void ThrowIfNull(IntPtr ptr)
        {
            if (ptr == IntPtr.Zero)
            {
                throw new TORMEREXException();
            }
        }
    }
}
