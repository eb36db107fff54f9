using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using ALRINOR.Zeno.AppCore;
using log4net;

namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// Class is responding to the load license file view model
    /// </summary>
    public class LicenseFileSelectionController : IFileSelectionController, IFileSelectionControllerEvents, ILicenseFileController, ILicenseFileControllerEvents
    {
        #region events

        /// <summary>
        /// Event while files are selected
        /// </summary>
        public event FileSelectionControllerEvents.OnFilesSelectionProgressEventHandler OnFilesSelectionProgress;
        /// <summary>
        /// Event when the file selection fails
        /// </summary>
        public event FileSelectionControllerEvents.OnFilesSelectionErrorEventHandler OnFilesSelectionError;
        /// <summary>
        /// Event when the selected files are processed
        /// </summary>
        public event FileSelectionControllerEvents.OnFilesSelectionFinishedEventHandler OnFilesSelectionFinished;
        /// <summary>
        /// Event when the file selection is started
        /// </summary>
        public event FileSelectionControllerEvents.OnFilesSelectionStartedEventHandler OnFilesSelectionStarted;
        /// <summary>
        /// Event when the file selection is canceled
        /// </summary>
        public event FileSelectionControllerEvents.OnFilesSelectionCanceledEventHandler OnFilesSelectionCanceled;

        /// <summary>
        /// Is called when license import is started
        /// </summary>
        public event LicenseFileControllerEvents.OnLicenseAddStartedEventHandler OnLicensesAddStarted;
        /// <summary>
        /// Is called while license is imported for progressive log output
        /// </summary>
        public event LicenseFileControllerEvents.OnLicenseAddProgressEventHandler OnLicensesAddProgress;
        /// <summary>
        /// Is called while license import is finished
        /// </summary>
        public event LicenseFileControllerEvents.OnLicenseAddFinishedEventHandler OnLicensesAddFinished;

        #endregion

        #region private members

        /// <summary>
        /// Group 1 captures the letters and digits after "Key: ". Matching ignores case, so "key: "
        /// also counts, and one text can contain several keys.
        /// </summary>
        private readonly Regex LICENSE_KEY_REGEX = new Regex("Key\\: ([a-z0-9]*)", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        /// <summary>
        /// Processing file endings
        /// </summary>
        private readonly string[] m_processingFileEndings = { "key" };

        /// <summary>
        /// Visible file endings
        /// </summary>
        private readonly string[] m_visibleFileEndings = { "key" };
        #endregion

        #region protected methods

        /// <summary>
        /// Add licenses and returns license add infos, notification should be done onLicensesAddFinished
        /// </summary>
        /// <param name="licenseText"></param>
        protected virtual List<ILicenseAddInfo> AddLicenseGetInfos(string licenseText)
        {
            // Returns only the licences that passed ShouldAddLicense and were added. Keys that are
            // rejected are skipped without a result entry, so the list is empty when nothing
            // qualified.
            List<ILicenseAddInfo> licenses = new List<ILicenseAddInfo>();

            //there might be multiple licence key in this text
            var matches = LICENSE_KEY_REGEX.Matches(licenseText);

            if (matches.Count > 0)
            {
                //add all found licences
                foreach (Match match in matches)
                {
                    // The captured key, not the whole text, is parsed and later added.
                    ILicenseInfo info = LicenseManager.GetInstance().GetInfoFromKey(match.Groups[1].Value);

                    if (ShouldAddLicense(info))
                    {
                        LicenseManager.GetInstance().AddLicense(match.Groups[1].Value);
                        licenses.Add(new LicenseAddInfo() {Info = info});
                    }
                }
            }
            else
            {
                //add licence directly, cause there might be no licence in file but key
                ILicenseInfo info = LicenseManager.GetInstance().GetInfoFromKey(licenseText);
                // No "Key: " line matched, so the whole text is treated as one key.
                if (ShouldAddLicense(info))
                {
                    licenses.Add(new LicenseAddInfo() {Info = info});
                    LicenseManager.GetInstance().AddLicense(licenseText);
                }
            }

            return licenses;
        }

        /// <summary>
        /// Invoke event onLicenseAddFinished safe with data
        /// </summary>
        protected void InvokeOnLicensesAddedFinished(IEnumerable<ILicenseAddInfo> licenses)
        {
            // Handler exceptions are logged and rethrown, so the caller of AddLicense also sees
            // the failure.
            try
            {
                if (OnLicensesAddFinished != null)
                    OnLicensesAddFinished(licenses);
            }
            catch (Exception e)
            {
                log.Debug(e.Message);
                throw;
            }
        }

        /// <summary>
        /// Inform add license dialog, that selection is canceled when non visible files aren't selected
        /// </summary>
        protected void InvokeOnFilesSelectionCanceled()
        {
            // Handler exceptions are logged and rethrown to the caller.
            try
            {
                if (OnFilesSelectionCanceled != null)
                    OnFilesSelectionCanceled();
            }
            catch (Exception e)
            {
                log.Debug(e.Message);
                throw;
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Checks if the new or the current one should be imported
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        private bool ShouldAddLicense(ILicenseInfo info)
        {
            //if license is null or license product doesn't fit the product type of active license file add controller then do nothing
            if (info == null || (info.Product != ProductType && (info.Product != ProductType.MyWorld || ProductType != ProductType.I_AM)))
                return false;

            // a dev license is added even when expired, the serial number has to match the device
            bool shouldAdd = (info.License == LicenseType.DEV || !info.IsExpired()) && info.SerialNumber == SystemInfo.GetSerialNumber();

            // With no current licence for the product, the type switch and the maintenance
            // comparison below are skipped. Only product, expiry and serial number then decide.
            ILicenseInfo currentLicense = LicenseManager.GetInstance().QueryLicense(info.Product);

            if (currentLicense != null && shouldAdd)
            {
                // PERM, EURO, TRIAL and DEV replace any current licence. LEASING replaces only a
                // subscription or leasing licence, and SUBSCRIPTION replaces only a subscription.
                // Types not listed keep the earlier result.
                switch (info.License)
                {
                    case LicenseType.Unlimited:
                    case LicenseType.EURO:
                    case LicenseType.Evaluation:
                    case LicenseType.DEV:
                        shouldAdd = true;
                        break;
                    case LicenseType.LEASING:

                        shouldAdd = currentLicense.License == LicenseType.SUBSCRIPTION ||
                                    currentLicense.License == LicenseType.LEASING;
                        break;
                    case LicenseType.SUBSCRIPTION:
                        shouldAdd = currentLicense.License == LicenseType.SUBSCRIPTION;
                        break;
                }
            }

            // add new license only if validity is longer
            // only check if it is an update because after initial start there are licenses without maintenance
            if (shouldAdd && currentLicense != null && info.MaintenanceInfo != null && currentLicense.MaintenanceInfo != null)
                shouldAdd = info.MaintenanceInfo.ExpiryDate > currentLicense.MaintenanceInfo.ExpiryDate;

            // The maintenance expiry must be strictly later. Equal dates mean the new licence is
            // not added.
            return shouldAdd;
        }

        public string ProgressInfoTitle { get{return Strings.ImportingLicence; }}
        public int IconId { get { return Resource.Drawable.ic_licensing_light; } }
        public string[] VisibleFileEndings { get { return m_visibleFileEndings; } }
        /// <summary>
        /// Only the selected file itself is reported for deletion.
        /// </summary>
        public string[] GetFilesToDelete(string path)
        {
            return new[] { path };
        }
        public void Cancel()
        {
            
        }

        public void OnDataItemAdded(string path, ISelectableItemViewModel item)
        {
            
        }

        /// <summary>
        /// Gets called after the user selected visible files
        /// </summary>
        /// <param name="filePaths">array contains only visible files</param>
        public string[] OnVisibleFilesSelected(string[] filePaths)
        {
            log.Debug("does not request new files");
            // Null means no further files are requested after the visible selection.
            return null;
        }

        /// <summary>
        /// Each existing file is imported on its own, so OnLicensesAddFinished fires once per file.
        /// Missing paths are skipped silently. The finished event fires after all files, but not
        /// when an import throws.
        /// </summary>
        public void OnFilesSelected(string[] layerFilePathes)
        {
            foreach (string path in layerFilePathes)
            {
                if (File.Exists(path))
                    AddLicense(File.ReadAllText(path));
            }

            if (OnFilesSelectionFinished != null)
                OnFilesSelectionFinished();
        }
        #endregion

        #region ILicenseFileController implementation
        /// <summary>
        /// Checks only that the key parses. Serial number, expiry and product are checked later,
        /// when the key is added.
        /// </summary>
        public bool Validate(string licenseKey)
        {
            return !string.IsNullOrWhiteSpace(licenseKey) && LicenseManager.GetInstance().GetInfoFromKey(licenseKey) != null;
        }

        public string GetLicenseOnlineTitle { get { return Strings.LicenseGetOnlineTitle; } }
        public string GetLicenseOnlineDescription { get { return Strings.LicenseGetOnlineDescription; } }
        public string EnterLicenseKeyTitle { get { return Strings.LicenseEnterKeyTitle; } }
        public string EnterLicenseKeyDescription { get { return Strings.LicenseEnterKeyDescription; } }
        public string BrowseLicenseFileTitle { get { return Strings.LicenseBrowseFileTitle; } }
        public string BrowseLicenseFileDescription { get { return Strings.LicenseBrowseFileDescription; } }
        public string ShowLicenseTitle { get { return Strings.LicenseShowTitle; } }
        /// <summary>
        /// Built on each read from the current ProductType.
        /// </summary>
        public string ShowLicenseDescription { get { return AppUtilities.GetLicenseInfoString(ProductType); } }
        public ProductType ProductType { get; set; }
        /// <summary>
        /// The finished event is raised even when no licence was added, with an empty list.
        /// </summary>
        public virtual void AddLicense(string licenseText)
        {
            InvokeOnLicensesAddedFinished(AddLicenseGetInfos(licenseText));
        }
        #endregion

        protected static ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }
}
