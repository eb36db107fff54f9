/*
 * Offers the user the ways to license one product (fetching a license online, typing a key,
 * browsing for a file, viewing the current license) and closes itself once a valid license for
 * that product arrives. InitFromBundle must run first: it resolves the update manager and license
 * file controller from names in the navigation bundle, hooks the controller's add events and
 * LicenseManager's OnLicenseAdded, and builds Entries, whose item clicks call the private actions.
 * GetLicenseOnline and the controller's add-event handlers share one progress dialog held in
 * m_dialog. LicenseAdded compares the added product with m_productType and, on a valid license,
 * closes and opens the success view model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Threading.Tasks;
using ALRINOR.Zeno.AppCore;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using log4net;

namespace ALRINOR.Zeno.Framework
{
    public class LicenseOverviewViewModel : MvxViewModel
    {
        /// <summary>
        /// Keys the caller puts in the bundle read by InitFromBundle; every value is a string, and
        /// the type-valued keys hold names that AppUtilities resolves to types or instances.
        /// </summary>
        public class BundleParameters
        {
            /// <summary>
            /// Key to add IUpdateManager type to Init() bundle, used to create an IUpdateManager
            /// </summary>
            public const string IUpdateManager = "IUpdateManager";
            /// <summary>
            /// Key to add a flag, to allow or disallow the back navigation in this viewmodel 
            /// </summary>
            public const string AllowBackNavigation = "AllowBackNavigation";
            /// <summary>
            /// Key to add the type of the license file controller
            /// </summary>
            public const string ILicenseFileController = "ILicenseFileController";
            /// <summary>
            /// key to add the type of the file selection controller
            /// </summary>
            public const string IFileSelectionController = "IFileSelectionController";
            /// <summary>
            /// Key to add product type without licence
            /// </summary>
            public const string ProductType = "ProductType";
            /// <summary>
            /// Return viewmodel for success case
            /// </summary>
            public const string SuccessViewModel = "LicensedViewModel";
            /// <summary>
            /// Key to show/hide get license online menu 
            /// </summary>
            public const string GetLicenseOnlineEnabled = "GetLicenseOnlineEnabled";
        }
        /// <summary>
        /// Rows bound by the view; replaced as a whole in InitFromBundle and filled there in
        /// display order.
        /// </summary>
        private ObservableCollection<TwoLineListViewItem> m_entries;
        private IUpdateManager m_updateManager;
        private ILicenseFileController m_licenseFileController;
        /// <summary>
        /// Kept as a string and only forwarded to LicenseListViewModel, never resolved here.
        /// </summary>
        private string m_fileSelectionControllerTypeString;
        private ProductType m_productType;
        /// <summary>
        /// Null when the bundle names no success view model; LicenseAdded then only closes this
        /// view model.
        /// </summary>
        private Type m_successViewModel;
        private bool m_allowBackNavigation;
        /// <summary>
        /// Row showing the current license info; it stays null when the controller's product type
        /// is Unknown, which makes Refresh do nothing.
        /// </summary>
        private TwoLineListViewItem m_showItem;
        /// <summary>
        /// Progress dialog shared by GetLicenseOnline and the controller add-event handlers; once
        /// set, OnLicensesAddStarted reuses it instead of opening another.
        /// </summary>
        private ProgressIndicatorDialogViewModel m_dialog;
        private INotificationManager m_NotificationManager;
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The injected notification manager is used only by InvokeNotificationManager for the
        /// optional ShowLong call; the title is fixed at construction.
        /// </summary>
        public LicenseOverviewViewModel(INotificationManager notificationManager)
            : base()
        {
            m_NotificationManager = notificationManager;
            Title = Strings.LicenseTitle;
        }

        /// <summary>
        /// Updates only the show row; the other rows keep the texts read from the controller during
        /// init.
        /// </summary>
        public void Refresh()
        {
            if (m_showItem != null)
            {
                m_showItem.Description = AppUtilities.GetLicenseInfoString(m_productType);
            }
        }

        /// <summary>
        /// Shows a dialog with the serial number needed to request a valid license
        /// </summary>
        public void ShowLicenseRequestDialog()
        {          
            // The dialog only displays the device serial number; with Cancel set to Gone it offers
            // no cancel choice.
            var serialNumber = SystemInfo.GetSerialNumber();
            var confirmationDialogViewModel = new ConfirmationDialogViewModel()
            {
                Title = "License",
                Message = String.Format("Zeno Mobile is either not licensed or the license expired. \r\n\r\nPlease provide the number below to support@vendor.example to retrieve a valid license.\r\n\r\nSerial Number: {0}", serialNumber),
                CancelVisibility = ZenoVisibility.Gone,
            };

            MvxExtensions.ShowDialogViewModel(null, confirmationDialogViewModel);
        }

        /// <summary>
        /// Determines whether the dialog which asks for the custom licence should shown or not
        /// </summary>
        /// <returns>
        ///   <c>true</c> if the messenger product has no license on a non-device platform; otherwise, <c>false</c>.
        /// </returns>
        public bool IsLicenseRequestDialogRequired()
        {
            try
            {
                // Only the messenger product on a non-Alrinor device is checked; every other case
                // returns false.
                if (m_productType == ProductType.DotNetMessenger && !SystemInfo.IsAlrinorDevice())
                {
                    // A null query result means no license; an exception from any of these calls
                    // is logged and the method answers false.
                    var licenseInfo = LicenseManager.GetInstance().QueryLicense(ProductType.DotNetMessenger);

                    return licenseInfo == null;
                }
            }
            catch (Exception e)
            {
                log.Error(e);
            }

            return false;
        }

        /// <summary>
        /// Set from the bundle at init and forced to false by LicenseAdded when an added license is
        /// not valid; each set raises a change notification for bindings.
        /// </summary>
        public bool AllowBackNavigation
        {
            get
            {
                return m_allowBackNavigation;
            }
            set
            {
                m_allowBackNavigation = value;
                RaisePropertyChanged(() => AllowBackNavigation);
            }
        }
 
       
        public ObservableCollection<TwoLineListViewItem> Entries
        {
            get
            {
                return m_entries;
            }
            set
            {
                m_entries = value;
                RaisePropertyChanged(() => Entries);
            }
        }

        /// <summary>
        /// Set to true only by LicenseAdded, right after it closes this view model.
        /// </summary>
        public bool RequestedClose { get; set; }

        public string Title { get; private set; }

        /// <summary>
        /// Opens the file list, passing the file-selection controller type string under the key
        /// IDataTransferController and the product type as its enum name.
        /// </summary>
        private void BrowseForLicenceFile()
        {
            var mvxBundle = new MvxBundle();
            mvxBundle.Data.Add("IDataTransferController", m_fileSelectionControllerTypeString);
            mvxBundle.Data.Add("ProductType", m_productType.ToString());

            ShowViewModel<LicenseListViewModel>(mvxBundle);
        }

        /// <summary>
        /// Builds the key editor through the IoC container and initializes it directly with the
        /// controller's full type name rather than the instance; this needs
        /// m_licenseFileController, so InitFromBundle must have resolved it.
        /// </summary>
        private void EnterLicenseKey()
        {
            var viewModel = Mvx.IocConstruct<LicenseKeyEditViewModel>();
            viewModel.Init(new MvxBundle(data: new Dictionary<string, string>()
            {
                { "ILicenseFileController", m_licenseFileController.GetType().FullName },
                { "ProductType", m_productType.ToString() }
            }));
            this.ShowDialogViewModel(viewModel);
        }

        /// <summary>
        /// All dialog setup and the download run inside Task.Run, which is not awaited, so the
        /// method returns at once and the outcome is shown only through the dialog.
        /// </summary>
        private async void GetLicenseOnline()
        {
            Task.Run(() =>
            {

                m_dialog = AppUtilities.ShowProgressDialog(this);
                m_dialog.Title = Strings.LicenseGetOnlineTitle;
                m_dialog.ShowMenuBar = true;
                // Cancel starts hidden but is labelled OK; ActivateDialogMenuBar reveals it on
                // failure so the message can be dismissed, and its click closes the dialog.
                m_dialog.AcceptCancelMenubarViewModel.IsCancelVisible = false;
                m_dialog.AcceptCancelMenubarViewModel.CancelButtonText = Strings.Ok;
                m_dialog.OnCancelButtonClick += new System.EventHandler<EventArgs>
                    (
                        delegate
                        {
                            m_dialog.Close();
                        }
                    );

                try
                {
                    m_dialog.AfterProgressInfo = Strings.MyWorldLicenseSearchingTitle;

                    // A null, empty or whitespace result is treated as no license found for this
                    // product.
                    string licenceFile = m_updateManager.GetLicenceFile(m_productType);

                    if (!string.IsNullOrWhiteSpace(licenceFile))
                    {
                        m_dialog.AfterProgressInfo = Strings.MyWorldObtainingLlicenseTitle;
                        // Hands the result to the controller; any add events it raises are handled
                        // below and update or close this same m_dialog.
                        m_licenseFileController.AddLicense(licenceFile);
                       
                    }
                    else
                    {
                        m_dialog.AfterProgressInfo = Strings.MyWorldLicenseNotFoundTitle;
                    }

                }
                catch (MyWorldUpdateManagerBase.MyWorldEquipmentNotRegisteredException ee)
                {
                    log.Debug(ee.Message, ee);
                    m_dialog.AfterProgressInfo = Strings.MyWorldEquipmentNotRegisteredTitle;
                    ActivateDialogMenuBar();
                }
                catch (MyWorldUpdateManagerBase.MyWorldNoMaintanceException nme)
                {
                    log.Debug(nme.Message, nme);
                    m_dialog.AfterProgressInfo = Strings.MyWorldNoMaintanceTitle;
                    ActivateDialogMenuBar();
                }
                catch (MyWorldUpdateManagerBase.MyWorldNoConnectionException noConEx)
                {
                    log.Debug(noConEx.Message, noConEx);
                    m_dialog.AfterProgressInfo = Strings.MyWorldNoConnectionTitleMessage;
                    ActivateDialogMenuBar();
                }
                catch (MyWorldUpdateManagerBase.MyWorldInvalidEquipmentException invalidEx)
                {
                    log.Debug(invalidEx.Message, invalidEx);
                    m_dialog.AfterProgressInfo = Strings.MyWorldInvalidEquipmentTitle;
                    ActivateDialogMenuBar();
                }
                catch (Exception ex)
                {
                    log.Debug(ex.Message, ex);
                    m_dialog.AfterProgressInfo = Strings.MyWorldUnknownError;
                    ActivateDialogMenuBar();
                }
            });

        }

        /// <summary>
        /// Turns the progress dialog into a message box: hides the bar and shows the OK button
        /// whose click closes it.
        /// </summary>
        private void ActivateDialogMenuBar()
        {
            m_dialog.ProgressBarVisibilty = ZenoVisibility.Gone;
            m_dialog.AcceptCancelMenubarViewModel.IsCancelVisible = true;
            m_dialog.ShowMenuBar = true;
        }

        private void ShowLicense()
        {
            var mvxBundle = new MvxBundle();
            mvxBundle.Data.Add("ProductType", m_productType.ToString());

            ShowViewModel<LicenseInformationViewModel>(mvxBundle);
        }

        /// <summary>
        /// Posts a notification with a fixed ID from the main thread, where a failure is logged,
        /// not thrown; with invokeOnNotification the title is also passed to ShowLong.
        /// </summary>
        private void InvokeNotificationManager(string title, string message = "", bool invokeOnNotification = false)
        {
            var notification = new Notification()
            {
                Title = title,
                Message = message,
                ID = 10012
            };

            InvokeOnMainThread(() =>
                {
                    try
                    {
                        NotificationManager.GetInstance().Update(notification);
                    }
                    catch (Exception ex)
                    {
                        log.Error(ex);
                    }
                });

            if (invokeOnNotification)
            {
                m_NotificationManager.ShowLong(title);
            }
        }

        /// <summary>
        /// Closes the shared dialog when the controller finishes adding; the add results are not
        /// inspected.
        /// </summary>
        void OnLicensesAddFinished(IEnumerable<ILicenseAddInfo> infos)
        {
            if (m_dialog != null)
            {
                m_dialog.Close();
            }
        }

        /// <summary>
        /// The transaction's progress is cast to float, and the text before the bar uses F2
        /// formatting, so 0.5 is written as "0.50".
        /// </summary>
        void OnLicensesAddProgress(IProgressTransaction progress)
        {
            if (m_dialog != null)
            {
                m_dialog.BeforeProgessInfo = string.Format(Strings.ProcessingDataProgress, m_dialog.Progress.ToString("F2"));
                m_dialog.Progress = (float)progress.Progress;
                m_dialog.AfterProgressInfo = progress.Description;
            }
        }

        void OnLicensesAddStarted()
        {
            // Reuses the dialog GetLicenseOnline may already show, so both flows share one dialog;
            // otherwise a new one is opened.
            m_dialog = m_dialog ?? AppUtilities.ShowProgressDialog(this);

            m_dialog.AcceptCancelMenubarViewModel.IsCancelVisible = false;
        }

        private void OnDownload(string message)
        {
            InvokeNotificationManager(message);
        }
        
        /// <summary>
        /// Order matters: the license file controller is resolved before ProductType so the parsed
        /// type can be pushed to it, and it must exist before the rows are built, since every row
        /// reads its texts from it. Any exception, such as a non-boolean AllowBackNavigation or an
        /// unknown ProductType name, is logged and skips every later step.
        /// </summary>
        protected override void InitFromBundle(IMvxBundle parameters)
        {
            try
            {
                if (parameters.Data.ContainsKey(BundleParameters.IUpdateManager))
                {
                    // Initialized with the full bundle when resolution yields an instance; a null
                    // result leaves m_updateManager null.
                    m_updateManager = AppUtilities.GetInstance<IUpdateManager>(parameters.Data[BundleParameters.IUpdateManager]);
                    if (m_updateManager != null)
                    {
                        m_updateManager.Init(parameters);
                    }
                }

                if (!parameters.Data.ContainsKey(BundleParameters.AllowBackNavigation))
                {
                    // default is true
                    this.AllowBackNavigation = true;
                }
                else
                {
                    // Convert.ToBoolean accepts "true" or "false" in any case; other text throws
                    // FormatException and aborts the rest of init.
                    this.AllowBackNavigation = Convert.ToBoolean(parameters.Data[BundleParameters.AllowBackNavigation]);
                }

                if (parameters.Data.ContainsKey(BundleParameters.ILicenseFileController))
                {
                    m_licenseFileController = AppUtilities.GetInstance<ILicenseFileController>(parameters.Data[BundleParameters.ILicenseFileController]);
                    m_licenseFileController.OnLicensesAddFinished += OnLicensesAddFinished;
                    m_licenseFileController.OnLicensesAddStarted += OnLicensesAddStarted;
                    m_licenseFileController.OnLicensesAddProgress += OnLicensesAddProgress;
                    m_licenseFileController.OnLicensesAddFinished += this.OnLicensesAddFinished;

                }
                if (parameters.Data.ContainsKey(BundleParameters.IFileSelectionController))
                {
                    m_fileSelectionControllerTypeString = parameters.Data[BundleParameters.IFileSelectionController];
                }
                if (parameters.Data.ContainsKey(BundleParameters.ProductType))
                {
                    // Enum.Parse matches names case-sensitively here and throws on an unknown
                    // name.
                    m_productType = (ProductType)Enum.Parse(typeof(ProductType), parameters.Data[BundleParameters.ProductType]);
                    if (m_licenseFileController != null)
                    {
                        m_licenseFileController.ProductType = m_productType;
                    }
                }
                if (parameters.Data.ContainsKey(BundleParameters.SuccessViewModel))
                {
                    m_successViewModel = AppUtilities.GetType(parameters.Data[BundleParameters.SuccessViewModel]);
                }
				// Subscribed on every init; LicenseAdded unsubscribes only after a valid license
				// for this product arrives.
				LicenseManager.GetInstance().OnLicenseAdded += LicenseAdded;
                // Entries is replaced before the rows are built, so if building fails the view is
                // left with an empty list.
                Entries = new ObservableCollection<TwoLineListViewItem>();

                var downloadLicenseOnline = new TwoLineListViewItem();
                downloadLicenseOnline.Title = m_licenseFileController.GetLicenseOnlineTitle;
                downloadLicenseOnline.Description = m_licenseFileController.GetLicenseOnlineDescription;
                downloadLicenseOnline.ItemClick += (context) => GetLicenseOnline();

                var enterLicenseKey = new TwoLineListViewItem();
                enterLicenseKey.Title = m_licenseFileController.EnterLicenseKeyTitle;
                enterLicenseKey.Description = m_licenseFileController.EnterLicenseKeyDescription;
                enterLicenseKey.ItemClick += (context) => EnterLicenseKey();

                var browseForLicenseFile= new TwoLineListViewItem();
                browseForLicenseFile.Title = m_licenseFileController.BrowseLicenseFileTitle;
                browseForLicenseFile.Description = m_licenseFileController.BrowseLicenseFileDescription;
                browseForLicenseFile.ItemClick += (context) => BrowseForLicenceFile();

                // The online row is added when the key is missing or equals "true" ignoring case:
                // "TRUE" adds it, "1" leaves it out.
                if (!parameters.Data.ContainsKey(BundleParameters.GetLicenseOnlineEnabled) || 
                        parameters.Data[BundleParameters.GetLicenseOnlineEnabled].Equals("true", StringComparison.InvariantCultureIgnoreCase))
                {
                    Entries.Add(downloadLicenseOnline);
                }
                Entries.Add(enterLicenseKey);
                Entries.Add(browseForLicenseFile);




                // Reads the controller's product type, which holds the bundle's ProductType only
                // if that key was given.
                if (m_licenseFileController.ProductType != ProductType.Unknown)
                {
                    m_showItem = new TwoLineListViewItem();

                    m_showItem.Title = m_licenseFileController.ShowLicenseTitle;
                    m_showItem.ItemClick += (context) => ShowLicense();
                    m_showItem.Description = m_licenseFileController.ShowLicenseDescription;
                    Entries.Add(m_showItem);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        /// <summary>
        /// Ignores other products. For this product, a valid license closes the view, sets
        /// RequestedClose, opens the success view model if one was given and unsubscribes; an added
        /// but invalid license only disables back navigation and keeps this screen open.
        /// </summary>
        private void LicenseAdded(ProductType type)
        {
			if (m_productType == type)
			{
				if (AppUtilities.IsProductValidLicensed(type))
				{
					Close(this);
					RequestedClose = true;
					if (m_successViewModel != null)
					{
						ShowViewModel(m_successViewModel);
					}
					LicenseManager.GetInstance().OnLicenseAdded -= LicenseAdded;
				}
				else
				{
					AllowBackNavigation = false;
				}
			}
        }        
    }
}
