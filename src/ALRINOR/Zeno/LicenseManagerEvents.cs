/*
 * Declares delegate signatures for license and maintenance notifications, and the exception used
 * when a feature is not licensed.
 */
using System;

namespace ALRINOR.Zeno
{
    #region License Manager Events Class
    public abstract class LicenseManagerEvents
    {
        /// <summary>
        /// Passes the ProductType whose license was added.
        /// </summary>
        public delegate void OnLicenseAddedEventHandler (ProductType eProductType);
        public delegate void OnLicenseExpiredEventHandler();
        public delegate void OnLicenseExpiringEventHandler (int days);
        public delegate void OnMaintenanceExpiredEventHandler();
        public delegate void OnMaintenanceExpiringEventHandler (int days);
    };
    #endregion

    /// <summary>
    /// Passes its message to the base Exception and adds no data of its own.
    /// </summary>
    public class NotLicensedException : Exception
    {
        public NotLicensedException (string strMsg) : base (strMsg)
        {
        }
    }
}
