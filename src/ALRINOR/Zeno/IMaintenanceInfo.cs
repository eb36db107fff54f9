/*
 * COM-visible IUnknown interface for maintenance expiry: a date and an IsExpired check.
 */
using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno
{
    [ComVisible(true)]
    [Guid("65D124D9-594F-4909-9163-3A19FB299099")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IMaintenanceInfo
    {
        DateTime ExpiryDate { get; }

        bool IsExpired();
    }
}
