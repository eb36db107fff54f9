using MvvmCross.Core.ViewModels;
using ALRINOR.Zeno.Framework;

namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// Interface IUpdateManager
    /// </summary>
    public interface IUpdateManager
    {
        /// <summary>
        /// Takes the navigation bundle before any update check or download starts.
        /// </summary>
        void Init(IMvxBundle bundleParameters);
        /// <summary>
        /// Determines whether this instance is update available.
        /// </summary>
        /// <returns><c>true</c> if this instance is update available; otherwise, <c>false</c>.</returns>
        bool IsUpdateAvailable();
        /// <summary>
        /// Gets the licence file.
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns>System.String.</returns>
        string GetLicenceFile(ProductType productType);
        /// <summary>
        /// Starts the downloading update file.
        /// </summary>
        /// <param name="downloadPath">The download path.</param>
        void StartDownloadingUpdateFile(string downloadPath);
        /// <summary>
        /// Installs the update.
        /// </summary>
        /// <param name="path">The path.</param>
        void InstallUpdate(string path);
        /// <summary>
        /// Starts the update monitoring.
        /// </summary>
        void StartUpdateMonitoring();
    }
}
