using System;

namespace Calrefen.TORMEREX
{
    /// <summary>
    /// An image in the memory of a display, stored or cleared with
    /// <see cref="TORMEREXDisplay.StoreDisplayImage" /> and <see cref="TORMEREXDisplay.ClearDisplayImage" />.
    /// </summary>
    public class TORMEREXDisplayImage : TORMEREXObject
    {
        /// <summary>
        /// Creates a display image without data, e.g. to clear it.
        /// </summary>
        /// <param name="address">Address of the image within the device memory.</param>
        public TORMEREXDisplayImage(int address)
        {
            IntPtr handle = DDevApiNative.TORMEREXCreateDisplayImageHandle();
            Helper.ThrowIfNull(handle);
            Handle = handle;

            SetProperty(Property.DisplayImage.ImageAddress, address);
        }

        /// <summary>
        /// Creates a display image with data, e.g. to store it.
        /// </summary>
        /// <param name="address">Address of the image within the device memory.</param>
        /// <param name="rgbData">Image data.</param>
        public TORMEREXDisplayImage(int address, byte[] rgbData)
            : this(address)
        {
            SetProperty(Property.DisplayImage.ImageData, rgbData);
        }
    }
}
