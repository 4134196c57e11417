using System;

namespace Calrefen.TORMEREX
{
    /// <summary>
    /// Barcode data read by a <see cref="TORMEREXBcr" />.
    /// </summary>
    internal class BarcodeData : TORMEREXObject
    {
        /// <summary>
        /// Creates an empty object, to be filled by a read of the device.
        /// </summary>
        internal BarcodeData()
        {
            IntPtr handle = DDevApiNative.TORMEREXCreateBcrDataHandle();
            Helper.ThrowIfNull(handle);
            Handle = handle;
        }

        /// <summary>
        /// Zero-based index of the reader that read the data.
        /// </summary>
        public int Index
        {
            get
            {
                int result = GetPropertyInt(Property.BarcodeData.Index);
                return result;
            }
        }

        /// <summary>
        /// The data read.
        /// </summary>
        public string Content
        {
            get
            {
                string result = GetPropertyString(Property.BarcodeData.Content);
                return result;
            }
        }

        /// <summary>
        /// High part of the timestamp of the read.
        /// </summary>
        public int TimestampHigh
        {
            get
            {
                int result = GetPropertyInt(Property.BarcodeData.TimestampHigh);
                return result;
            }
        }

        /// <summary>
        /// Low part of the timestamp of the read.
        /// </summary>
        public int TimestampLow
        {
            get
            {
                int result = GetPropertyInt(Property.BarcodeData.TimestampLow);
                return result;
            }
        }

        /// <summary>
        /// Page of the image the data was read from.
        /// </summary>
        public int ImagePage
        {
            get
            {
                int result = GetPropertyInt(Property.BarcodeData.ImagePage);
                return result;
            }
        }
    }
}
