using System;

namespace Calrefen.TORMEREX
{
    /// <summary>
    /// Native license data object, filled from or stored to a <see cref="LicenseStore" />.
    /// </summary>
    internal class LicenseData : TORMEREXObject
    {
        /// <summary>
        /// Creates an empty license data object.
        /// </summary>
        internal LicenseData()
        {
            IntPtr handle = DDevApiNative.TORMEREXCreateLicenseDataHandle();
            Helper.ThrowIfNull(handle);
            Handle = handle;
        }

        /// <summary>
        /// Gets the base64 encoded bulk license.
        /// </summary>
        internal string Bulk
        {
            get
            {
                return GetPropertyString(Property.LicenseData.Bulk);
            }
        }

        /// <summary>
        /// Sets the base64 encoded signed license.
        /// </summary>
        internal string Signed
        {
            set
            {
                SetProperty(Property.LicenseData.Signed, value);
            }
        }
    }
}
