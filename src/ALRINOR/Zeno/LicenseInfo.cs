/*
 * Holds the decoded licence data for one product: licence type, edition, serial number, expiry and
 * optional maintenance info. The setters are internal, so only code in this assembly, such as the
 * licence manager, fills an instance; other code reads it through ILicenseInfo.
 */
using System;

namespace ALRINOR.Zeno
{
	public class LicenseInfo : ILicenseInfo
	{
        private static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private UInt32 m_ulSerialNumber;
        /// <summary>
        /// Starts at DateTime.MaxValue, so a licence whose expiry is never set reads as not expired
        /// in IsExpired.
        /// </summary>
        private DateTime m_ExpiryDate = DateTime.MaxValue;
        private IMaintenanceInfo m_MaintenanceInfo;
        private ProductType m_eProduct;
        private EditionType m_eEdition;
        private LicenseType m_eLicenseType;

        public ProductType Product
        {
            get
            {
                return m_eProduct;
            }
            // Internal so that only the decoding code in this assembly can change the values that
            // consumers read.
            internal set
            {
                m_eProduct = value;
            }
        }
        public EditionType Edition
        {
            get
            {
                return m_eEdition;
            }
            internal set
            {
                m_eEdition = value;
            }
        }
        public LicenseType License
        {
            get
            {
                return m_eLicenseType;
            }
            internal set
            {
                m_eLicenseType = value;
            }
        }
        public DateTime ExpiryDate
        {
            get
            {
                return m_ExpiryDate;
            }
            internal set
            {
                m_ExpiryDate = value;
            }
        }
        public UInt32 SerialNumber
        {
            get
            {
                return m_ulSerialNumber;
            }
            internal set
            {
                m_ulSerialNumber = value;
            }
        }
        public IMaintenanceInfo MaintenanceInfo
        {
            get
            {
                return m_MaintenanceInfo;
            }
            internal set
            {
                m_MaintenanceInfo = value;
            }
        }
        /// <summary>
        /// An Unlimited licence never expires, whatever ExpiryDate holds. Any other licence counts
        /// as expired once ExpiryDate is earlier than the current local time, so an expiry at
        /// midnight is reached one tick after midnight.
        /// </summary>
        public Boolean IsExpired()
        {
            if (License == LicenseType.Unlimited)
            {
                return false;
            }
            return ExpiryDate < DateTime.Now;
        }
    }
}
