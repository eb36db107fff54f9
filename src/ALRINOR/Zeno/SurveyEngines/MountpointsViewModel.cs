using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Linq;

namespace ALRINOR.Zeno.SurveyEngines
{
    /// <summary>
    /// Represents the View-Model to be used for retrieving a mountpoint from an NTRIP server
    /// </summary>
    internal class MountpointsViewModel : MvvmCross.Core.ViewModels.MvxViewModel, ALRINOR.Zeno.Framework.IPageValidationEvents
    {
        #region Member Variables

        /// <summary>
        /// Log4net logger
        /// </summary>
        private static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Stores the 'is busy' flag
        /// </summary>
        private bool m_bIsBusy;

        /// <summary>
        /// Stores the current error message
        /// </summary>
        protected string m_strMsg;

        /// <summary>
        /// Display message on buzy screen
        /// </summary>
        private string m_strBusyMsg;

        /// <summary>
        /// Stores the optional parameters received from the caller
        /// </summary>
        private object[] m_arrParams;

        /// <summary>
        /// Stores the current mountpoint
        /// </summary>
        protected string m_strMountpoint;

        /// <summary>
        /// Stores the current realtime profile to be used for downloading mountpoint list
        /// </summary>
        private ALRINOR.Zeno.GNSS.Realtime.IRealtimeProfile m_rtProfile;

        /// <summary>
        /// Stores the current server to be used for downloading mountpoint list
        /// </summary>
        private ALRINOR.Zeno.GNSS.Realtime.RealtimeDataServer m_dataServer;

        /// <summary>
        /// Stores the command to show the source table and download mountpoints
        /// </summary>
        private MvvmCross.Core.ViewModels.MvxCommand m_cmdShowSourceTable;

        /// <summary>
        /// The internet connection instance 
        /// </summary>
        protected ALRINOR.Zeno.GNSS.Realtime.InternetConnection m_internetConn;

        /// <summary>
        /// Mountpoint selection dialog
        /// </summary>
        private ALRINOR.Zeno.Framework.ISelectionDialogViewModel m_lstDlg;

        /// <summary>
        /// List of all selectable ListViewItem items
        /// </summary>
        protected List<ALRINOR.Zeno.Framework.SelectableListViewItem> m_lstMountpoints;

        #endregion

        #region public delegate definitions

        /// <summary>
        /// Delegate for Mountpoint Selected Event
        /// </summary>
        /// <param name="Mountpoint">the selected Mountpoint string value</param>
        public delegate void OnMountpointSelectedEventHandler(string Mountpoint);

        /// <summary>
        /// Mountpoint Selected Event object
        /// </summary>
        public event OnMountpointSelectedEventHandler OnMountpointSelected;

        #endregion

        #region Public Members

        /// <summary>
        /// Gets/sets the current mountpoint
        /// </summary>
        public string Mountpoint
        {
            get
            {
                return m_strMountpoint;
            }
            set
            {
                m_strMountpoint = value;
                RaisePropertyChanged<string>(() => Mountpoint);
            }
        }

        /// <summary>
        /// Gets or sets a message to be shown when an activity is running asynchronously
        /// </summary>
        public string BusyMessage
        {
            get
            {
                return m_strBusyMsg;
            }
            set
            {
                m_strBusyMsg = value;
                RaisePropertyChanged<string>(() => BusyMessage);
            }
        }

        public string Msg
        {
            get
            {
                return m_strMsg;
            }
            set
            {
                m_strMsg = value;
                RaisePropertyChanged<string>(() => Msg);
            }
        }

        /// <summary>
        /// Gets or sets the 'is bussy' status
        /// </summary>
        public bool IsBusy
        {
            get
            {
                return m_bIsBusy;
            }
            set
            {
                m_bIsBusy = value;
                RaisePropertyChanged<bool>(() => IsBusy);
            }
        }

        /// <summary>
        /// Gets the command to send user name and password to server to download the mountpoint list
        /// </summary>
        public ICommand ShowSourceTable
        {
            get
            {
                // The command is created once on first read and reused, so every binding sees the
                // same instance.
                m_cmdShowSourceTable = m_cmdShowSourceTable ?? new MvvmCross.Core.ViewModels.MvxCommand(ShowMountpointSourceTable);
                return m_cmdShowSourceTable;
            }
        }

        /// <summary>
        /// Gets/sets the current realtime profile to be used for retrieving mountpoint list
        /// </summary>
        public ALRINOR.Zeno.GNSS.Realtime.IRealtimeProfile Profile
        {
            get
            {
                return m_rtProfile;
            }
            // The profile's source connection must be an InternetConnection; otherwise the cast
            // yields null, the next line throws, and the error is only logged, leaving the server
            // and mountpoint from the previous profile in place.
            set
            {
                try
                {
                    m_rtProfile = value;
                    m_lstMountpoints = null;

                    m_internetConn = m_rtProfile.Device.SourceConnection as ALRINOR.Zeno.GNSS.Realtime.InternetConnection;

                    m_dataServer = m_internetConn.Server;
                    // Setting the property rather than the field raises the change notification,
                    // so the bound mountpoint field shows the profile's current value.
                    Mountpoint = m_internetConn.MountpointID;
                }
                catch (System.Exception ex)
                {
                    log.Error(ex);
                }
            }
        }

        #endregion

        #region Private and Protected Methods

        /// <summary>
        /// Shows the mountpoints
        /// </summary>
        private void ShowMountpointSourceTable()
        {
            try
            {
                // A list already downloaded is reused, so the server is contacted only while the
                // cached list is null or empty.
                if (m_lstMountpoints != null && m_lstMountpoints.Count > 0)
                {
                    ShowMountpoints();
                }
                else
                {
                    BusyMessage = Strings.MsgLoading; // "Loading...";
                    IsBusy = true;
                    // The download runs on a separate thread so the busy screen can show while the
                    // server is queried; the list must then be shown back on the main thread.
                    System.Threading.Thread oThread = new System.Threading.Thread(DownloadMountpoints);
                    oThread.Start();
                }
            }
            catch (System.Exception ex)
            {
                log.Error(ex);
                IsBusy = false;
                Msg = string.Format(Strings.MsgMountptDownloadFailed, "\n");
                ShowErrorMessage();
            }
        }

        /// <summary>
        /// Shows the downloaded list of mountpoints
        /// </summary>
        private void ShowMountpoints()
        {
            try
            {
                // The dialog is created once and kept, so a later call reuses the same instance
                // and title.
                if (m_lstDlg == null)
                {
                    m_lstDlg = new ALRINOR.Zeno.AppCore.SelectionListDialogViewModel();
                    m_lstDlg.Title = Strings.SelectMountpoint; // "Select Mountpoint";
                }

                m_lstDlg.Items = m_lstMountpoints;

                ALRINOR.Zeno.Framework.SelectableListViewItem oItem = null;
                try
                {
                    // Single throws when no item or more than one item matches the current
                    // mountpoint; that is caught and logged, and the dialog then opens with no
                    // item preselected.
                    oItem = m_lstMountpoints.Single(item => item.Name == Mountpoint);
                    oItem.IsActive = true;
                }
                catch (System.Exception ex)
                {
                    log.Error(ex);
                }
                m_lstDlg.SelectedItem = oItem;

                ((ALRINOR.Zeno.Framework.IDialogEvents)m_lstDlg).OnClosed -= lstDialog_OnClosed;
                ((ALRINOR.Zeno.Framework.IDialogEvents)m_lstDlg).OnClosed += lstDialog_OnClosed;
                ALRINOR.Zeno.Framework.MvxExtensions.ShowDialogViewModel(this, (MvvmCross.Core.ViewModels.MvxViewModel)m_lstDlg);
            }
            catch (System.Exception ex)
            {
                log.Error(ex);
            }
        }

        /// <summary>
        /// Download all mountpoints from ntrip server
        /// </summary>
        private void DownloadMountpoints()
        {
            try
            {
                // The client uses the server settings captured when Profile was set; if Profile
                // never found a server, this throws and the download failure message is shown.
                ALRINOR.Zeno.GNSS.Realtime.NTRIPClient oNtripClient = new ALRINOR.Zeno.GNSS.Realtime.NTRIPClient(m_dataServer.Address, m_dataServer.PortNumber, m_dataServer.UserID, m_dataServer.Password);

                string[] arrMountpoints = oNtripClient.GetMountpoints();
                // A new list replaces the cached one, and it is filled in the order the server
                // returned the names, with each name used as both label and value.
                m_lstMountpoints = new List<ALRINOR.Zeno.Framework.SelectableListViewItem>();

                foreach (string strValue in arrMountpoints)
                {
                    m_lstMountpoints.Add(new ALRINOR.Zeno.Framework.SelectableListViewItem()
                    {
                        Name = strValue,
                        Value = strValue
                    });
                }

                // Dialogs must be opened on the UI thread, so display is marshalled from this
                // worker thread.
                InvokeOnMainThread(ShowMountpoints);
            }
            catch (System.Exception ex)
            {
                log.Error(ex);
                // The format argument is a line break inserted into the localized failure text.
                Msg = string.Format(Strings.MsgMountptDownloadFailed, "\n");
                InvokeOnMainThread(ShowErrorMessage);
            }
            finally
            {
                // Runs on success and on failure, so the busy screen is always cleared, though
                // from the worker thread.
                IsBusy = false;
            }
        }

        /// <summary>
        /// Occurs when mountpoint selection dialog is closed
        /// </summary>
        /// <param name="result">OK or Cancel</param>
        private void lstDialog_OnClosed(ALRINOR.Zeno.Framework.DialogViewResult result)
        {
            // Cancel leaves the mountpoint unchanged and raises no event.
            if (result == ALRINOR.Zeno.Framework.DialogViewResult.OK)
            {
                Mountpoint = m_lstDlg.SelectedItem.Name;
                if (OnMountpointSelected != null)
                {
                    OnMountpointSelected(Mountpoint);
                }
            }
        }

        /// <summary>
        /// Shows an error message
        /// </summary>
        protected void ShowErrorMessage()
        {
            try
            {
                // The message comes from Msg, so callers must set Msg before calling this.
                if (OnError != null)
                {
                    OnError(m_strMsg);
                }
            }
            catch (System.Exception ex)
            {
                log.Error(ex);
            }
        }

        #endregion

        #region IPageValidationEvents Members

        public event ALRINOR.Zeno.Framework.PageValidationEvents.OnErrorEventHandler OnError;

        #endregion
    }
}
