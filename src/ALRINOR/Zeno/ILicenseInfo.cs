/*
 * COM-visible IUnknown interface describing one license: its product, edition, type, expiry date,
 * serial number and maintenance info, plus an IsExpired check.
 */
using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno
{
    [ComVisible(true)]
    [Guid("CFA39C14-8A2A-4955-BC4D-DD3D1DDB4A83")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ILicenseInfo
    {
        ProductType Product { get; }

        EditionType Edition { get; }

        LicenseType License { get; }

        DateTime ExpiryDate { get; }

        UInt32 SerialNumber { get; }

        IMaintenanceInfo MaintenanceInfo { get; }

        Boolean IsExpired();
    }
}
