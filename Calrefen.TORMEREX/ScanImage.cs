using System;

namespace Calrefen.TORMEREX
{
    /// <summary>
    /// An image read by a <see cref="TORMEREXImager" />.
    /// </summary>
    internal class ScanImage : TORMEREXObject
    {
        /// <summary>
        /// Creates an empty object, to be filled by a read of the device.
        /// </summary>
        internal ScanImage()
        {
            IntPtr handle = DDevApiNative.TORMEREXCreateScanImageHandle();
            Helper.ThrowIfNull(handle);
            Handle = handle;
        }
    }
}
