using System;

namespace Calrefen.TORMEREX
{
    /// <summary>
    /// OCR data read by an <see cref="Ocr" />.
    /// </summary>
    internal class OcrData : TORMEREXObject
    {
        /// <summary>
        /// Creates an empty object, to be filled by a read of the device.
        /// </summary>
        internal OcrData()
        {
            IntPtr handle = DDevApiNative.TORMEREXCreateOcrDataHandle();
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
                int result = GetPropertyInt(Property.OcrData.Index);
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
                string result = GetPropertyString(Property.OcrData.Content);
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
                int result = GetPropertyInt(Property.OcrData.TimestampHigh);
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
                int result = GetPropertyInt(Property.OcrData.TimestampLow);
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
                int result = GetPropertyInt(Property.OcrData.ImagePage);
                return result;
            }
        }

        /// <summary>
        /// Top edge of the region the data was read from.
        /// </summary>
        public int RoiTop
        {
            get
            {
                int result = GetPropertyInt(Property.OcrData.RoiTop);
                return result;
            }
        }

        /// <summary>
        /// Left edge of the region the data was read from.
        /// </summary>
        public int RoiLeft
        {
            get
            {
                int result = GetPropertyInt(Property.OcrData.RoiLeft);
                return result;
            }
        }

        /// <summary>
        /// Width of the region the data was read from; negative if there is none.
        /// </summary>
        public int RoiWidth
        {
            get
            {
                int result = GetPropertyInt(Property.OcrData.RoiWidth);
                return result;
            }
        }

        /// <summary>
        /// Height of the region the data was read from; negative if there is none.
        /// </summary>
        public int RoiHeight
        {
            get
            {
                int result = GetPropertyInt(Property.OcrData.RoiHeight);
                return result;
            }
        }
    }
}
