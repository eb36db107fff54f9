/*
 * Lets the user type a license key in a dialog and passes it to a license file controller.
 * InitFromBundle has to run first: it resolves the controller named in the bundle, sets its
 * product type and subscribes to its events. Apply checks the key through that controller, opens a
 * progress dialog, adds the license, then closes and raises OnClosed with OK, while Cancel only
 * raises OnClosed. Progress events from the controller update the progress dialog, and the
 * finished event shows one notification for each license add result.
 */
using System;
using log4net;
using ALRINOR.Zeno.AppCore;
using MvvmCross.Core.ViewModels;

namespace ALRINOR.Zeno.Framework
{
    public class LicenseKeyEditViewModel : MvxViewModel, IDialogEvents
    {
        private static ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public class BundleParameters
        {
            public const string ILicenseFileController = "ILicenseFileController";
            public const string ProductType = "ProductType";
        }

        #region private members

        /// <summary>
        /// Starts true, so the key counts as valid until Validate first runs.
        /// </summary>
        private bool m_isValid = true;
        private string m_hintText;
        private string m_licenseKey;
        private OkCancelMenubarViewModel m_okCancelMenubarViewModel;
        private string m_validationMessage;

        private ILicenseFileController m_licenseFileController;
        private string m_title;

        /// <summary>
        /// This is assigned only after a key passes validation, so progress events that arrive
        /// before then are ignored.
        /// </summary>
        private ProgressIndicatorDialogViewModel m_progressDialog;
        private INotificationManager m_NotificationManager;

        #endregion

        #region public properties

        public string Title { get { return m_title; } set { m_title = value; RaisePropertyChanged(() => Title); } }

        public string HintText { get { return m_hintText; } set { m_hintText = value; RaisePropertyChanged(() => HintText); } }

        public bool IsValid { get { return m_isValid; } set { m_isValid = value; RaisePropertyChanged(() => IsValid); } }

        public string LicenseKey { get { return m_licenseKey; } set { m_licenseKey = value; RaisePropertyChanged(() => LicenseKey); } }

        public OkCancelMenubarViewModel OkCancelMenubarViewModel { get { return m_okCancelMenubarViewModel; } set { m_okCancelMenubarViewModel = value; RaisePropertyChanged(() => OkCancelMenubarViewModel); } }

        public string ValidationMessage { get { return m_validationMessage; } set { m_validationMessage = value; RaisePropertyChanged(() => ValidationMessage); } }
        #endregion

        #region public methods

        public LicenseKeyEditViewModel(INotificationManager notificationManager)
        {
            m_NotificationManager = notificationManager;

            //Create apply/cancel commands
            OkCancelMenubarViewModel = new OkCancelMenubarViewModel();
            // The progress dialog is created before AddLicense, so progress events raised during
            // the add can update it. The view model closes only after AddLicense has returned.
            OkCancelMenubarViewModel.Apply = new MvxCommand(() =>
            {
                try
                {
                    // An invalid key only sets IsValid to false, and the dialog stays open.
                    if (Validate())
                    {
                        // Show Progress Dialog here because we have stop any other interactions with app system.
                        m_progressDialog = AppUtilities.ShowProgressDialog(this);
                        m_progressDialog.Title = Title;
                        m_licenseFileController.AddLicense(LicenseKey);

                        Close(this);
                        InvokeOnClosed(DialogViewResult.OK);
                    }
                }
                catch (Exception e)
                {
                    // If AddLicense throws, the error is logged, the dialog stays open and
                    // OnClosed is not raised.
                    log.Error(e);
                }
            });
            // Cancel raises OnClosed without calling Close, whereas Apply calls both.
            OkCancelMenubarViewModel.Cancel = new MvxCommand(() => InvokeOnClosed(DialogViewResult.Cancel));

            Title = Strings.LicenseEnterKeyTitle;
            ValidationMessage = Strings.LicenseKeyValidationMessage;
        }

        /// <summary>
        /// View init method
        /// </summary>
        /// <param name="parameters">Set controller interface parameter with key ILicenseFileController<br/>
        /// Use optional parameter ProductType to overwrite product type of license file controller</param>
        protected override void InitFromBundle(IMvxBundle parameters)
        {
            // do not remove this! otherwise bundle parameters won't be applied to the viewmodel properties
            try
            {
                base.InitFromBundle(parameters);

                // Without the controller key the field stays null, and Apply on a non-blank key
                // then throws inside Validate, where Apply's catch logs the exception.
                if (parameters.Data.ContainsKey(BundleParameters.ILicenseFileController))
                {
                    m_licenseFileController = AppUtilities.GetInstance<ILicenseFileController>(parameters.Data[BundleParameters.ILicenseFileController]);

                    // Enum.Parse throws on an unknown name, and the catch below handles it after
                    // the controller is set but before the events are subscribed.
                    if (parameters.Data.ContainsKey(BundleParameters.ProductType))
                        m_licenseFileController.ProductType = (ProductType)Enum.Parse(typeof(ProductType), parameters.Data[BundleParameters.ProductType]);
                    else 
                        m_licenseFileController.ProductType = ProductType.Unknown;

                    // Controllers that don't raise events still add licenses, but they show no
                    // progress and no notifications.
                    ILicenseFileControllerEvents events = m_licenseFileController as ILicenseFileControllerEvents;
                    if (events != null)
                    {
                        events.OnLicensesAddProgress += OnLicensesAddProgress;
                        events.OnLicensesAddFinished += onLicensesAddFinished;
                    }
                }

            }
            catch (Exception e)
            {
                log.Error(e);
            }
        }
        #endregion

        #region private methods

        private bool Validate()
        {
            // Blank or whitespace-only keys fail here without asking the controller. Any other key
            // is judged by the controller: for example, LicenseFileSelectionController accepts a
            // key only when LicenseManager can read license info from it.
            IsValid = !string.IsNullOrWhiteSpace(LicenseKey) && m_licenseFileController.Validate(LicenseKey);
            return IsValid;
        }

        private void OnLicensesAddProgress(IProgressTransaction progress)
        {
            if (m_progressDialog != null)
            {
                // The text is formatted from the Progress value before the update on the next
                // line, so it lags one step behind: updates of 0.25 and then 0.5 show "0.00" and
                // then "0.25".
                m_progressDialog.BeforeProgessInfo = string.Format(Strings.ProcessingDataProgress, m_progressDialog.Progress.ToString("F2"));
                m_progressDialog.Progress = (float)progress.Progress;
                m_progressDialog.AfterProgressInfo = progress.Description;
            }
        }

        #endregion

        #region IDialogViewModel implmentation

        public event DialogEvents.OnClosedEventHandler OnClosed;

        /// <summary>
        /// onLicensesAddFinished has featured error handling and does notification after import if needed
        /// </summary>
        /// <param name="licenses"></param>
        private void onLicensesAddFinished(System.Collections.Generic.IEnumerable<ILicenseAddInfo> licenses)
        {
            // An empty sequence shows no notification.
            foreach (var item in licenses)
            {
                m_NotificationManager.ShowLong(item.Message);
            }
        }
        void InvokeOnClosed(DialogViewResult dlgResult)
        {
            try
            {
                if (OnClosed != null)
                    OnClosed(dlgResult);
            }
            catch (Exception e)
            {
                // A subscriber's exception is logged and swallowed, so neither command throws from
                // here.
                log.Error(e);
            }
        }
        #endregion
    }
}
