/*
 * Holds one maintenance expiry date, which only this assembly can set. It reports expired once
 * that date is earlier than the current local time.
 */
using System;

namespace ALRINOR.Zeno
{
	public class MaintenanceInfo : IMaintenanceInfo
    {
        private DateTime m_dtExpiryDate;

        public MaintenanceInfo() { }

        public DateTime ExpiryDate
        {
            get
            {
                return m_dtExpiryDate;
            }
            internal set
            {
                m_dtExpiryDate =  value;
            }
        }
        public Boolean IsExpired()
        {
            return ExpiryDate < DateTime.Now;
        }

	}
}
