using System;

namespace ALRINOR.Zeno
{
    /// <summary>
    /// License options.
    /// </summary>
    public enum Options
    {
        /// <summary>
        /// No option.
        /// </summary>
        None = 0,

        /// <summary>
        /// Glonass for the smart antenna.
        /// </summary>
        GlonassForSmartAntenna = 1
    }

    /// <summary>
    /// Used to set the license of a device.
    /// </summary>
    internal interface IAlrinorLicense
    {
        /// <summary>
        /// Sets the license.
        /// </summary>
        /// <param name="eProductType">The product type.</param>
        /// <param name="eLicenseType">The license type.</param>
        /// <param name="eOptions">The licensed options.</param>
        /// <param name="dtExpirationDate">The expiration date.</param>
        void SetLicense(ProductType eProductType, LicenseType eLicenseType, Options eOptions, DateTime dtExpirationDate);
    }
}
