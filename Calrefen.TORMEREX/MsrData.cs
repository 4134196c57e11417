using System;

namespace Calrefen.TORMEREX
{
    /// <summary>
    /// Magnetic stripe data read by an <see cref="Msr" />.
    /// </summary>
    internal class MsrData : TORMEREXObject
    {
        /// <summary>
        /// Creates an empty object, to be filled by a read of the device.
        /// </summary>
        internal MsrData()
        {
            IntPtr handle = DDevApiNative.TORMEREXCreateMsrDataHandle();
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
                int result = GetPropertyInt(Property.MsrData.Index);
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
                string result = GetPropertyString(Property.MsrData.Content);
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
                int result = GetPropertyInt(Property.MsrData.TimestampHigh);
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
                int result = GetPropertyInt(Property.MsrData.TimestampLow);
                return result;
            }
        }
    }
}
