using ALRINOR.Zeno.Framework;

namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// Interface ILicenseFileController
    /// </summary>
    public interface ILicenseFileController : ILicenseFileControllerEvents
    {
        /// <summary>
        /// Adds the license.
        /// </summary>
        /// <param name="licenseText">The license text.</param>
        void AddLicense(string licenseText);
        /// <summary>
        /// Validates the specified license text.
        /// </summary>
        /// <param name="licenceText">The licence text.</param>
        bool Validate(string licenceText);
        /// <summary>
        /// Gets the license online title.
        /// </summary>
        /// <value>The license online title.</value>
        string GetLicenseOnlineTitle { get; }
        /// <summary>
        /// Gets the license online description.
        /// </summary>
        /// <value>The license online description.</value>
        string GetLicenseOnlineDescription { get; }
        /// <summary>
        /// Gets the enter license key title.
        /// </summary>
        /// <value>The enter license key title.</value>
        string EnterLicenseKeyTitle { get; }
        /// <summary>
        /// Gets the enter license key description.
        /// </summary>
        /// <value>The enter license key description.</value>
        string EnterLicenseKeyDescription { get; }
        /// <summary>
        /// Gets the browse license file title.
        /// </summary>
        /// <value>The browse license file title.</value>
        string BrowseLicenseFileTitle { get; }
        /// <summary>
        /// Gets the browse license file description.
        /// </summary>
        /// <value>The browse license file description.</value>
        string BrowseLicenseFileDescription { get; }
        /// <summary>
        /// Gets the show license title.
        /// </summary>
        /// <value>The show license title.</value>
        string ShowLicenseTitle { get; }
        /// <summary>
        /// Gets the show license description.
        /// </summary>
        /// <value>The show license description.</value>
        string ShowLicenseDescription { get; }

        /// <summary>
        /// Selects which product the licence operations apply to; it is settable, so set it before
        /// adding or validating.
        /// </summary>
        ProductType ProductType { get; set; }
    }
}
