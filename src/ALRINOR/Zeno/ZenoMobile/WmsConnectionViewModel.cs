/*
 * Lets a dialog edit the connection settings of one web map service. Name is read and written on
 * the service object directly, while User, Password and Url go through its IWebServiceConnection
 * interface, so a service that does not implement it makes those properties throw
 * InvalidCastException. Apply validates the input, shows a long notification on failure and keeps
 * the dialog open; on success it raises OnClosed with OK and then closes. Cancel raises OnClosed
 * with Cancel without validating. The list of existing servers is only read, to reject a new name
 * that is already taken.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.DataSources;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.Utilities;
using MvvmCross.Core.ViewModels;

namespace ALRINOR.Zeno.ZenoMobile
{
    public class WmsConnectionViewModel : MvxViewModel
    {
        /// <summary>
        /// True when the dialog creates a server; only then is Name checked for being empty or
        /// already in use.
        /// </summary>
        private readonly bool m_bNew;
        private readonly IWebService m_wmsService;
        private MvxCommand m_cmdOkBtnClicked;
        private MvxCommand m_cmdCancelBtnClicked;
        private readonly IEnumerable<WmsItemViewModel> m_wmsServers;
        private readonly INotificationManager m_NotificationManager;

        public WmsConnectionViewModel(IEnumerable<WmsItemViewModel> wmsServers, IWebService wmsService, bool bNew)
        {
            m_bNew = bNew;
            m_wmsServers = wmsServers;
            m_wmsService = wmsService;
            m_NotificationManager = NotificationManager.GetInstance();
        }

        public bool IsNew => m_bNew;

        public string Name
        {
            get => m_wmsService.Name;
            // Each setter writes straight to the service object, so edits take effect on it at
            // once, and Cancel does not undo them.
            set
            {
                m_wmsService.Name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        public string User
        {
            get => ((IWebServiceConnection) m_wmsService).User;
            set
            {
                ((IWebServiceConnection) m_wmsService).User = value;
                RaisePropertyChanged(() => User);
            }
        }

        public string Password
        {
            get => ((IWebServiceConnection) m_wmsService).Password;
            set
            {
                ((IWebServiceConnection) m_wmsService).Password = value;
                RaisePropertyChanged(() => Password);
            }
        }

        public string Url
        {
            get => ((IWebServiceConnection) m_wmsService).Url;
            set
            {
                ((IWebServiceConnection) m_wmsService).Url = value;
                RaisePropertyChanged(() => Url);
            }
        }

        public string Title => Strings.ConnectionDetails;

        /// <summary>
        /// Returns false with the message of the first failed check, in this order: empty name,
        /// duplicate name (both only for a new server), then empty URL. For example, a new server
        /// named "A" with an empty Url, when the list already has "A", fails with
        /// MsgServerAlreadyExists.
        /// </summary>
        private bool Validate(out string strMsg)
        {
            strMsg = null;
            if (IsNew)
            {
                if (string.IsNullOrEmpty(Name))
                {
                    strMsg = Strings.MsgInvalidServerName;
                    return false;
                }

                // Exact, case-sensitive comparison: "wms" is accepted when "WMS" already exists.
                if (m_wmsServers.Count(item => (item.Name == Name)) > 0)
                {
                    strMsg = Strings.MsgServerAlreadyExists;
                    return false;
                }
            }

            // The URL is required for new and existing servers alike.
            if (string.IsNullOrEmpty(Url))
            {
                strMsg = Strings.MsgInvalidUrl;
                return false;
            }
            return true;
        }

        public event DialogEvents.OnClosedEventHandler OnClosed;

        private void OnOkButtonClicked()
        {
            string strMsg;
            if (!Validate(out strMsg))
            {
                m_NotificationManager.ShowLong(strMsg);
                return;
            }

            // Handlers receive the result before Close is called.
            if (OnClosed != null)
            {
                OnClosed(DialogViewResult.OK);
            }
            Close(this);
        }

        private void OnCancelButtonClicked()
        {
            if (OnClosed != null)
            {
                OnClosed(DialogViewResult.Cancel);
            }
            Close(this);
        }

        /// <summary>
        /// Each command is created on first read and the same instance is returned afterwards.
        /// </summary>
        public ICommand Apply => m_cmdOkBtnClicked ?? (m_cmdOkBtnClicked = new MvxCommand(OnOkButtonClicked));

        public ICommand Cancel => m_cmdCancelBtnClicked ?? (m_cmdCancelBtnClicked = new MvxCommand(OnCancelButtonClicked));

        public string AcceptButtonText => Strings.OK;

        public string CancelButtonText => Strings.Cancel;

        private static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }
}
