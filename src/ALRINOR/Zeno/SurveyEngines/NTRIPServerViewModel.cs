using System;
using System.Windows.Input;

namespace ALRINOR.Zeno.SurveyEngines
{
    /// <summary>
    /// Represents the view-model to be used for the 'Wizard Page' for displaying properties 
    /// of an NTRIP Data Server
    /// </summary>
    internal class NTRIPServerViewModel : MvvmCross.Core.ViewModels.MvxViewModel, ALRINOR.Zeno.Framework.IWizardPage, MvvmCross.Core.ViewModels.IMvxViewModel, ALRINOR.Zeno.Framework.IDialogViewModel, ALRINOR.Zeno.Framework.IDialogEvents, ALRINOR.Zeno.Framework.IPageValidationEvents, ALRINOR.Zeno.Framework.IAcceptCancelButtonViewModel, ALRINOR.Zeno.Framework.ICloseQuery
    {
        #region Member Variables

        /// <summary>
        /// Log4net logger
        /// </summary>
        private static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Stores the 'is edit mode' flag
        /// </summary>
        private bool m_bIsEditMode;

        /// <summary>
        /// Stores the current optional arguments received from the caller
        /// </summary>
        private object[] m_arrParams;

        /// <summary>
        /// Gets/sets whether the type NTRIP stuff is supported by currently selected realtime protocol
        /// </summary>
        private bool m_bCanSetMountpt;

        /// <summary>
        /// Stores the reference to this page's wizard, if any
        /// </summary>
        private ALRINOR.Zeno.Framework.IWizard m_wizard;

        /// <summary>
        /// Resolved in the constructor and used to announce newly added servers.
        /// </summary>
        private MvvmCross.Plugins.Messenger.IMvxMessenger m_messenger;

        /// <summary>
        /// Stores the title of the current wizard page
        /// </summary>
        private string m_strTitle = Strings.CreateDataServer; // "Create Data Server Configuration";

        #endregion

        #region Public Members

        /// <summary>
        /// Gets/sets the currently entered Profile Name
        /// </summary>
        public string Name
        {
            // These properties read and write the working copy, not the original server, so edits
            // stay off the stored server until TrySave runs.
            get
            {
                return m_dataServer.Name;
            }
            set
            {
                m_dataServer.Name = value;
                RaisePropertyChanged<string>(() => Name);
            }
        }

        /// <summary>
        /// Gets/sets the currently entered Base Station Address or URL
        /// </summary>
        public string Address
        {
            get
            {
                return m_dataServer.Address;
            }
            set
            {
                m_dataServer.Address = value;
                RaisePropertyChanged<string>(() => Address);
            }
        }

        /// <summary>
        /// Gets/sets the currently entered port number
        /// </summary>
        public string Port
        {
            get
            {
                return m_dataServer.PortNumber.ToString();
            }
            set
            {
                // Text that does not parse is ignored, so the port keeps its previous value and no
                // change notification is raised.
                int iVal = m_dataServer.PortNumber;
                if (int.TryParse(value, out iVal))
                {
                    m_dataServer.PortNumber = iVal;
                    RaisePropertyChanged<string>(() => Port);
                }
            }
        }

        /// <summary>
        /// Gets/sets the currently entered user ID
        /// </summary>
        public string UserID
        {
            get
            {
                return m_dataServer.UserID;
            }
            set
            {
                m_dataServer.UserID = value;
                RaisePropertyChanged<string>(() => UserID);
            }
        }

        /// <summary>
        /// Gets/sets the currently entered password
        /// </summary>
        public string Password
        {
            get
            {
                return m_dataServer.Password;
            }
            set
            {
                m_dataServer.Password = value;
                RaisePropertyChanged<string>(() => Password);
            }
        }

        /// <summary>
        /// Gets/sets whether NTRIP protocol is to be used with this server
        /// </summary>
        public bool UseNTRIP
        {
            get
            {
                return m_dataServer.UseNTRIP;
            }
            set
            {
                m_dataServer.UseNTRIP = value;
                // This assumes the mountpoint page sits just before the last page; turning NTRIP
                // on inserts it there, and turning it off removes the page in that slot. The two
                // calls must therefore alternate, or an unrelated page is removed or a duplicate
                // is added.
                if (!m_dataServer.UseNTRIP)
                {
                    Wizard.Pages.RemoveAt(Wizard.Pages.Count - 2);
                }
                else
                {
                    Wizard.Pages.Insert(Wizard.Pages.Count - 1, new SelectMountpointViewModel());
                }
                RaisePropertyChanged<bool>(() => UseNTRIP);
                RaisePropertyChanged<bool>(() => CanSetMountpoint);
            }
        }

        /// <summary>
        /// Gets whether the name edit box should be enabled or not
        /// </summary>
        public bool IsNameEnabled
        {
            get
            {
                return !m_bIsEditMode;
            }
            // The value passed in is ignored; this only raises the change notification, while the
            // result follows edit mode.
            set
            {
                RaisePropertyChanged<bool>(() => IsNameEnabled);
            }
        }

        /// <summary>
        /// Gets/sets the current Ntrip Data Server to be edited using this view-model
        /// </summary>
        public ALRINOR.Zeno.GNSS.Realtime.RealtimeDataServer Server
        {
            get
            {
                return m_dataServer;
            }
            set
            {
                // The view-model edits a clone so that cancelling leaves the stored server
                // untouched.
                m_dataServerOrig = value;
                m_dataServer = (ALRINOR.Zeno.GNSS.Realtime.RealtimeDataServer)m_dataServerOrig.Clone();

                // Edit mode disables the name box and skips the uniqueness check and the add step
                // in TrySave.
                m_bIsEditMode = true;
                IsNameEnabled = false;
                Title = Strings.EditDataServer; // "Edit Data Server";
                RaiseAllPropertiesChanged();
                RaisePropertyChanged<ALRINOR.Zeno.GNSS.Realtime.RealtimeDataServer>(() => Server);
            }
        }

        /// <summary>
        /// Gets whether the 'Use NTRIP' the check-box is to be displayed or not
        /// </summary>
        public virtual bool IsNTRIPCheckboxRequired
        {
            get
            {
                return !ALRINOR.Zeno.SystemInfo.IsZenoSmartNetRover();
            }
        }

        /// <summary>
        /// Gets/sets whether the mountpoint can by typed or not
        /// </summary>
        public virtual bool CanSetMountpoint
        {
            get
            {
                return m_bCanSetMountpt;
            }
            set
            {
                m_bCanSetMountpt = value;
                RaisePropertyChanged<bool>(() => CanSetMountpoint);
            }
        }

        #endregion

        #region Private and Protected Methods

        /// <summary>
        /// Executes command for the 'OK' button
        /// </summary>
        protected virtual void OnOkButtonClicked()
        {
            // OK closes only when validation passes; on failure the dialog stays open and the
            // error has already been raised.
            if (this.Deactivate(ALRINOR.Zeno.Framework.PageNavigationType.Next))
            {
                if (this.OnClosed != null)
                {
                    this.OnClosed(ALRINOR.Zeno.Framework.DialogViewResult.OK);
                }
                this.Close(this);
            }
        }

        /// <summary>
        /// Executes command for the 'Cancel' button
        /// </summary>
        protected virtual void OnCancelButtonClicked()
        {
            if (this.OnClosed != null)
            {
                this.OnClosed(ALRINOR.Zeno.Framework.DialogViewResult.Cancel);
            }
            this.Close(this);
        }

        /// <summary>
        /// Displays the supplied error message
        /// </summary>
        /// <param name="strMsg">The error message to be displayed</param>
        protected virtual void ShowErrorMessage(string strMsg)
        {
            if (this.OnError != null)
            {
                this.OnError(strMsg);
            }
        }

        #endregion

        #region IWizardPage Members

        /// <summary>
        /// Gets/sets the tital of this page
        /// </summary>
        public string Title
        {
            get
            {
                return m_strTitle;
            }
            set
            {
                m_strTitle = value;
                RaisePropertyChanged<string>(() => Title);
            }
        }

        /// <summary>
        /// Activates this page
        /// </summary>
        public void Activate()
        {

        }

        /// <summary>
        /// Deactivates this page
        /// </summary>
        /// <param name="eType">Specifies the navigation type</param>
        /// <returns>True if it is okay to navigate away from this page</returns>
        public bool Deactivate(ALRINOR.Zeno.Framework.PageNavigationType eType)
        {
            try
            {
                if (eType == ALRINOR.Zeno.Framework.PageNavigationType.Next)
                {
                    return TrySave();
                }
            }
            catch (System.Exception ex)
            {
                log.Error(null, ex);
                if (eType == ALRINOR.Zeno.Framework.PageNavigationType.Next)
                {
                    return false;
                }
            }
            // Any navigation other than forward falls through to Close.
            return this.Close(this);
        }

        internal bool TrySave()
        {
            if (string.IsNullOrEmpty(m_dataServer.Name))
            {
                ShowErrorMessage(Strings.MsgEnterServerName); // "Please enter a name for the data server");
                return false;
            }

            // Name uniqueness is checked only when creating, since an edited server keeps the name
            // it has already stored.
            if (!m_bIsEditMode && !m_serverManager.IsServerNameUnique(m_dataServer.Name))
            {
                ShowErrorMessage(Strings.MsgServerExists); // "The server name specified already exists");
                return false;
            }

            if (string.IsNullOrEmpty(m_dataServer.Address))
            {
                ShowErrorMessage(Strings.MsgEnterServerAddress); // "Please enter server address");
                return false;
            }

            // A port of 0 passes this check; only negative values are rejected.
            if (m_dataServer.PortNumber < 0)
            {
                ShowErrorMessage(Strings.MsgEnterPortNumber); // "Please enter the port number");
                return false;
            }

            // A mountpoint is required only when it can be entered and NTRIP is turned on.
            if (CanSetMountpoint && UseNTRIP && string.IsNullOrEmpty(m_dataServer.MountpointID))
            {
                ShowErrorMessage(Strings.MsgEnterMountpoint); // "Please enter the mountpoint");
                return false;
            }

            // Only new servers that the manager does not yet hold are added, and only they publish
            // the configuration-changed message.
            if (!m_bIsEditMode && m_serverManager.QueryServer(m_dataServer.ID) == null)
            {
                m_serverManager.AddServer(m_dataServer);
                var oMessage = new ALRINOR.Zeno.AppCore.MvxNotificationMessage(this, ALRINOR.Zeno.AppCore.MvxNotificationMessage.MessageId.RealtimeDataServer);
                oMessage.Parameters = m_dataServer;
                m_messenger.Publish(oMessage);
            }

            // After saving, the original and the working copy are the same object, and assigning
            // Server below makes a new clone to edit, switching the page into edit mode.
            m_dataServerOrig = m_dataServer;
            m_serverManager.UpdateServer(m_dataServerOrig.ID, m_dataServer);
            m_serverManager.Save();
            Server = m_dataServer;

            // When opened with a profile, the saved server and its mountpoint are attached to the
            // profile's connection and the profile is saved.
            if (m_rtkProfile != null)
            {
                // A direct cast throws when the source connection is another type, unlike the null
                // check that follows.
                ALRINOR.Zeno.GNSS.Realtime.InternetConnection oConn = (ALRINOR.Zeno.GNSS.Realtime.InternetConnection)m_rtkProfile.Device.SourceConnection;
                if (oConn != null)
                {
                    oConn.Server = m_dataServer;
                    oConn.MountpointID = m_dataServer.MountpointID;
                }
                m_rtkProfile.Save();
            }
            return true;
        }

        /// <summary>
        /// Determines whether this page is also capable of providing wizard capability
        /// </summary>
        /// <returns>True if capable</returns>
        public bool HasWizard()
        {
            return false;
        }

        /// <summary>
        /// Gets/sets the optional parameters that may be passed when this page is activated
        /// </summary>
        public object[] Parameters
        {
            get
            {
                return m_arrParams;
            }
            set
            {
                m_arrParams = value;
                try
                {
                    foreach (object oItem in m_arrParams)
                    {
                        if (oItem is ALRINOR.Zeno.GNSS.Realtime.IRealtimeProfile) m_rtkProfile = oItem as ALRINOR.Zeno.GNSS.Realtime.IRealtimeProfile;
                    }
                }
                catch (System.Exception ex)
                {
                    log.Error(null, ex);
                }
            }
        }

        /// <summary>
        /// Gets/sets the wizard this page belongs to
        /// </summary>
        public ALRINOR.Zeno.Framework.IWizard Wizard
        {
            get
            {
                return m_wizard;
            }
            set
            {
                m_wizard = value;
            }
        }

        #endregion

        #region ICloseQuery Members

        /// <summary>
        /// Determines whether this page or wizard be closed when OK is clicked
        /// </summary>
        /// <returns>True to allow close</returns>
        public bool CanCloseOnOk()
        {
            // Closing on OK uses the same validation and save as forward navigation.
            return TrySave();
        }

        #endregion

        #region IDialogViewModel Members

        /// <summary>
        /// Gets/sets the title of this dialog
        /// </summary>
        string ALRINOR.Zeno.Framework.IDialogViewModel.Title
        {
            get
            {
                return this.Title;
            }
            set
            {
                this.Title = value;
            }
        }

        /// <summary>
        /// Gets/sets a message to be displayed in the footer of this dialog
        /// </summary>
        public string Message
        {
            get
            {
                return "";
            }
            set
            {

            }
        }

        #endregion

        #region IAcceptCancelButton Members

        /// <summary>
        /// Gets a command that represents the 'OK' button
        /// </summary>
        public ICommand Apply
        {
            get
            {
                m_cmdOkBtnClicked = m_cmdOkBtnClicked ?? new MvvmCross.Core.ViewModels.MvxCommand(OnOkButtonClicked);
                return m_cmdOkBtnClicked;
            }
        }

        /// <summary>
        /// Stores the OK button command
        /// </summary>
        private MvvmCross.Core.ViewModels.MvxCommand m_cmdOkBtnClicked;

        /// <summary>
        /// Gets a command that represents the 'Cancel' button
        /// </summary>
        public ICommand Cancel
        {
            get
            {
                m_cmdCancelBtnClicked = m_cmdCancelBtnClicked ?? new MvvmCross.Core.ViewModels.MvxCommand(OnCancelButtonClicked);
                return m_cmdCancelBtnClicked;
            }
        }

        /// <summary>
        /// Stores the Cancel button command
        /// </summary>
        private MvvmCross.Core.ViewModels.MvxCommand m_cmdCancelBtnClicked;

        /// <summary>
        /// Stores the RT profile
        /// </summary>
        private ALRINOR.Zeno.GNSS.Realtime.IRealtimeProfile m_rtkProfile;

        /// <summary>
        /// Stores the Data Server
        /// </summary>
        private ALRINOR.Zeno.GNSS.Realtime.RealtimeDataServer m_dataServer;

        /// <summary>
        /// Stores a clone of the initial Data Server
        /// </summary>
        private ALRINOR.Zeno.GNSS.Realtime.RealtimeDataServer m_dataServerOrig;

        /// <summary>
        /// Used to handle the Ok button event
        /// </summary>
        public event ALRINOR.Zeno.Framework.DialogEvents.OnClosedEventHandler OnClosed;

        #endregion

        #region ICommandButtons Members

        /// <summary>
        /// Gets/sets the text of the 'OK' button
        /// </summary>
        public string AcceptButtonText
        {
            get
            {
                return m_strAcceptButtonText;
            }
            set
            {
                m_strAcceptButtonText = value;
                RaisePropertyChanged<string>(() => AcceptButtonText);
            }
        }
        private string m_strAcceptButtonText = Strings.Ok; // "Ok";

        /// <summary>
        /// Gets/sets the text of the 'Cancel' button
        /// </summary>
        public string CancelButtonText
        {
            get
            {
                return m_strCancelButtonText;
            }
            set
            {
                m_strCancelButtonText = value;
                RaisePropertyChanged<string>(() => CancelButtonText);
            }
        }
        private string m_strCancelButtonText = Strings.Cancel; // "Cancel";

        #endregion

        private ALRINOR.Zeno.GNSS.Realtime.RealtimeDataServerManager m_serverManager;
        public NTRIPServerViewModel()
        {
            // A new page edits a fresh server; assigning Server later switches it to edit mode.
            m_dataServer = new ALRINOR.Zeno.GNSS.Realtime.RealtimeDataServer();
            m_messenger = MvvmCross.Platform.Mvx.Resolve<MvvmCross.Plugins.Messenger.IMvxMessenger>();
            m_serverManager = ALRINOR.Zeno.GNSS.GNSSMeasurementEngine.RealtimeDataServerManager;
        }

        #region IPageValidationEvents Members

        public event ALRINOR.Zeno.Framework.PageValidationEvents.OnErrorEventHandler OnError;
        #endregion
    }
}
