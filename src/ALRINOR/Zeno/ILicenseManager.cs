/*
 * COM-visible IUnknown license manager. It adds license keys, reads info from a key, queries a
 * product's license and carries the license and maintenance events.
 */
using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno
{
    /// <summary>
    /// ILicenseManager.
    /// </summary>
    [ComVisible(true)]
    [Guid("2F123ED7-3FCD-4F0B-89EE-EF4E1B0EED6D")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ILicenseManager : ILicenseManagerEvents
    {
        bool AddLicense(String strLicenseKey);

        ILicenseInfo GetInfoFromKey(String strKey);

        ILicenseInfo QueryLicense(ProductType eProduct);
    }
}
