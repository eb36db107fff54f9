/*
 * Drives a Dropbox OAuth sign-in page. InitFromBundle takes the shared Dropbox client, reads the
 * optional success and error return view model types and sets Url to the authorize address. The
 * view model watches its own Url changes: a URL carrying a token stores it on the client and in
 * DropBoxSettings, then closes and shows the success view model, while an OAuth failure status
 * closes and shows the error view model. Both return paths forward the remaining bundle entries.
 */
using System;
using System.Reflection;
using System.ComponentModel;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.CloudStorage;
using ALRINOR.Zeno.CloudStorage.DropBox;
using MvvmCross.Core.ViewModels;
using log4net;

namespace ALRINOR.Zeno.Framework
{
    public class OauthWebbrowserViewModel : MvxViewModel  
    {
        public class BundleParameters
        {
            /// <summary>
            /// Bundle keys for the return view model type names; both keys are removed from the
            /// bundle before it is forwarded.
            /// </summary>
            public static string ErrorReturnViewModelType = "ErrorReturnViewModel";
            public static string SuccessReturnViewModelType = "SuccessReturnViewModelType";
           
        }

        private static ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private ICloudStorageClient m_cloudStorageClient;
        private string m_url;
        private Type m_errorReturnType;
        private Type m_successType;
        /// <summary>
        /// The same bundle object passed to InitFromBundle, minus the return-type keys, and
        /// forwarded to whichever return view model opens.
        /// </summary>
        private IMvxBundle m_bundleParameters;
       
        public OauthWebbrowserViewModel()
		{
            // The handler runs for every property change, but it acts only on Url.
            PropertyChanged += OnPropertyChanged;
		}

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            switch (args.PropertyName)
            {
                case "Url":
                    {
                        string token = m_cloudStorageClient.Authenticator.GetTokenFromUrl(Url);
                        if (!string.IsNullOrWhiteSpace(token))
                        {
                            // Unsubscribing first means later Url changes cannot process a token
                            // again.
                            PropertyChanged -= OnPropertyChanged;
                            m_cloudStorageClient.Token = token;

                            // persist connection information to system settings
                            var dropBoxSettings = ZenoApp.GetInstance().SystemSettings.Get(DropBoxSettings.Name) as DropBoxSettings;
                            // Settings are saved only when a DropBoxSettings entry exists; the
                            // client keeps the token either way, and null account data stores an
                            // empty account name.
                            if (dropBoxSettings != null)
                            {
                                IAccountMetaData accountMetaData = m_cloudStorageClient.GetAccountData();
                                dropBoxSettings.Token = token;
                                dropBoxSettings.AccountName = accountMetaData != null ? accountMetaData.Name : "";
                                ZenoApp.GetInstance().SystemSettings.Save();
                            }
                            Close(this);
                            // success case
                            if (m_successType != null)
                            {
                                ShowViewModel(m_successType, m_bundleParameters);
                            }
                      
                        }
                        else
                        {
                            OAuthenticationStatus status = m_cloudStorageClient.Authenticator.GetAuthenticationStateFromUrl(Url);

                            // Only a failure or a denial ends the flow; any other status leaves the page
                            // open.
                            switch (status)
                            {
                                case OAuthenticationStatus.InvalidScope:
                                case OAuthenticationStatus.ServerError:
                                case OAuthenticationStatus.TemporarilyUnavailable:
                                case OAuthenticationStatus.UnauthorizedClient:
                                case OAuthenticationStatus.UnsupportedResponseType:
                                case OAuthenticationStatus.AccessDenied:
                                    Close(this);
                                    if (m_errorReturnType != null)
                                    {
                                        ShowViewModel(m_errorReturnType, m_bundleParameters);
                                    }
                                    break;
                            }
                        }
                       
                        break;
                    }
             
            }
        }

        protected override void InitFromBundle(IMvxBundle parameters)
        {
            try
            {
                // Stored before the key removals below, so those removals change the bundle that
                // is later forwarded.
                m_bundleParameters = parameters;
                base.InitFromBundle(parameters);
                m_cloudStorageClient = DropBoxStorageClient.Instance;

                if (parameters.Data.ContainsKey(BundleParameters.ErrorReturnViewModelType))
                {
                    m_errorReturnType = AppUtilities.GetType(parameters.Data[BundleParameters.ErrorReturnViewModelType]);
                    m_bundleParameters.Data.Remove(BundleParameters.ErrorReturnViewModelType);
                }

                if (parameters.Data.ContainsKey(BundleParameters.SuccessReturnViewModelType))
                {
                    m_successType = AppUtilities.GetType(parameters.Data[BundleParameters.SuccessReturnViewModelType]);
                    m_bundleParameters.Data.Remove(BundleParameters.SuccessReturnViewModelType);
                }

                // Set last because the Url change handler needs m_cloudStorageClient; the
                // authorize URL itself then goes through the token and status checks. If init
                // throws earlier, Url stays null.
                Url = m_cloudStorageClient.Authenticator.GetAuthorizeUrl();
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        public string Url
        {
            get
            {
                return m_url;
            }
            set
            {
                m_url = value;
                RaisePropertyChanged(() => Url);
            }
        }
        /// <summary>
        /// Closes the sign-in and shows the connection error screen without forwarding the bundle.
        /// </summary>
        public void ConnectionError()
        {
            Close(this);
            ShowViewModel<InternetConnectionErrorViewModel>();
        }
    }
}
