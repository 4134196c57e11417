using System;
using System.Collections.Generic;
using System.Text;

namespace Calrefen.TORMEREX
{
    /// <summary>
    /// The license store of a device.
    /// </summary>
    internal class LicenseStore : TORMEREXDeviceModule
    {
        /// <summary>
        /// Buffer size in bytes for a license guid string, with room for braces and the terminating null.
        /// </summary>
        private const int GUID_BUFFER_SIZE = 64;

        /// <summary>
        /// Opens the license store of the device.
        /// </summary>
        /// <param name="device">The device which owns the license store</param>
        internal LicenseStore(TORMEREXDevice device)
            : base(device)
        {
            IntPtr handle = DDevApiNative.TORMEREXCreateLicenseStoreHandle(Device.Handle);
            Helper.ThrowIfNull(handle);
            Handle = handle;
        }

        /// <summary>
        /// Enumerates the stored licenses: guid and base64 encoded bulk license.
        /// </summary>
        internal IEnumerable<KeyValuePair<Guid, string>> BulkLicenses
        {
            get
            {
                int size = GetPropertyInt(Property.LicenseStore.Size);
                for (int index = 0; index < size; index++)
                {
                    StringBuilder sb = new StringBuilder(GUID_BUFFER_SIZE);
                    int guidLength = GUID_BUFFER_SIZE;
                    Helper.ThrowIfFail(DDevApiNative.TORMEREXGetGuidOfLicense(Handle, index, sb, ref guidLength));
                    Guid guid = new Guid(sb.ToString());

                    using (LicenseData licenseData = new LicenseData())
                    {
                        RetrieveBulk(guid, licenseData);
                        yield return new KeyValuePair<Guid, string>(guid, licenseData.Bulk);
                    }
                }
            }
        }

        /// <summary>
        /// Retrieves the bulk license with the given guid.
        /// </summary>
        /// <param name="guid">Guid of the license</param>
        /// <param name="licenseData">[out] License data to fill</param>
        internal void RetrieveBulk(Guid guid, LicenseData licenseData)
        {
            Helper.ThrowIfFail(DDevApiNative.TORMEREXRetrieveBulkLicense(Handle, guid.ToString(), licenseData.Handle));
        }

        /// <summary>
        /// Stores a signed license.
        /// </summary>
        /// <param name="licenseData">License data holding the signed license</param>
        internal void StoreSigned(LicenseData licenseData)
        {
            Helper.ThrowIfFail(DDevApiNative.TORMEREXStoreSignedLicense(Handle, licenseData.Handle));
        }

        /// <summary>
        /// Deletes the license with the given guid.
        /// </summary>
        /// <param name="guid">Guid of the license</param>
        internal void Delete(Guid guid)
        {
            Helper.ThrowIfFail(DDevApiNative.TORMEREXDeleteLicense(Handle, guid.ToString()));
        }
    }
}
