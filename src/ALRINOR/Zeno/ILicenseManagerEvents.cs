/*
 * Events for a license being added, for licenses expiring or expired, and for maintenance expiring
 * or expired.
 */
namespace ALRINOR.Zeno
{
    public interface ILicenseManagerEvents
    {
        event LicenseManagerEvents.OnLicenseAddedEventHandler OnLicenseAdded;

        event LicenseManagerEvents.OnLicenseExpiredEventHandler OnLicenseExpired;

        event LicenseManagerEvents.OnLicenseExpiringEventHandler OnLicenseExpiring;

        event LicenseManagerEvents.OnMaintenanceExpiredEventHandler OnMaintenanceExpired;

        event LicenseManagerEvents.OnMaintenanceExpiringEventHandler OnMaintenanceExpiring;
    }
}
