using System;

namespace DeviceUpdater.Model.Device
{
    /// <summary>
    /// A failed call of the PageScanApi library's direct exports.
    /// </summary>
    public class PsaException : Exception
    {
        public PsaException(TPSAResult result)
            : base("PageScanApi call failed: " + result)
        {
        }

        /// <summary>
        /// Throws unless the call succeeded.
        /// </summary>
        public static void Assert(TPSAResult result)
        {
            if (result != TPSAResult.Success)
            {
                throw new PsaException(result);
            }
        }
    }
}
