/*
 * Backs a confirmation dialog with a title, a message and two buttons whose texts and visibility
 * the caller can set. The Apply and Cancel commands are created on first access. Each one runs a
 * private click handler that raises OnClosed with OK or Cancel and then calls Close(this). Button
 * texts start as the localized OK and Cancel strings, and every property setter raises a change
 * notification so bound views refresh.
 */
namespace ALRINOR.Zeno.AppCore
{
    using ALRINOR.Zeno.Framework;
    using log4net;
    using MvvmCross.Core.ViewModels;
    using System;
    using System.Reflection;
    using System.Windows.Input;
    #region ConfirmationDialogViewModel

    public class ConfirmationDialogViewModel : DialogViewModelBase, IDialogViewModel
    {
        #region fields

        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private string m_strMsg;
        private string m_strTitle;
        private ZenoVisibility m_okVisibility;
        private ZenoVisibility m_cancelVisibility;
        private MvxCommand m_cmdOkBtnClicked;
        private MvxCommand m_cmdCancelBtnClicked;
        private string m_acceptButtonText;
        private string m_cancelButtonText;

        #endregion fields

        #region constructors

        /// <summary>
        /// Only the button texts get defaults here; the title, the message and both visibilities
        /// stay unset until the caller assigns them.
        /// </summary>
        public ConfirmationDialogViewModel()
        {
            m_acceptButtonText = Strings.Ok;
            m_cancelButtonText = Strings.Cancel;
        }

        #endregion constructors

        #region Properties

        public string AcceptButtonText
        {
            get
            {
                return m_acceptButtonText;
            }
            set
            {
                m_acceptButtonText = value;
                RaisePropertyChanged(() => AcceptButtonText);
            }
        }

        public string CancelButtonText
        {
            get
            {
                return m_cancelButtonText;
            }
            set
            {
                m_cancelButtonText = value;
                RaisePropertyChanged(() => CancelButtonText);
            }
        }

        public ZenoVisibility OkVisibility
        {
            get
            {
                return m_okVisibility;
            }
            set
            {
                m_okVisibility = value;
                RaisePropertyChanged(() => OkVisibility);
            }
        }

        public ZenoVisibility CancelVisibility
        {
            get
            {
                return m_cancelVisibility;
            }
            set
            {
                m_cancelVisibility = value;
                RaisePropertyChanged(() => CancelVisibility);
            }
        }

        #endregion Properties

        #region methodes

        /// <summary>
        /// Raises OnClosed with OK, then closes. Close runs even when a handler throws, because the
        /// exception is logged and swallowed first, so a failing listener cannot keep the dialog
        /// open.
        /// </summary>
        private void OnOkButtonClicked()
        {
            try
            {
                if (OnClosed != null)
                {
                    OnClosed(DialogViewResult.OK);
                }
            }
            catch (Exception e)
            {
                log.Error(e);
            }
            this.Close(this);
        }

        /// <summary>
        /// Mirrors OnOkButtonClicked but passes the Cancel result, and it keeps the same
        /// log-then-close order.
        /// </summary>
        private void OnCancelButtonClicked()
        {
            try
            {
                if (OnClosed != null)
                {
                    OnClosed(DialogViewResult.Cancel);
                }
            }
            catch (Exception e)
            {
                log.Error(e);
            }
            this.Close(this);
        }

        #endregion methodes

        #region IDialogViewModel

        public string Title
        {
            get
            {
                return m_strTitle;
            }
            set
            {
                m_strTitle = value;
                RaisePropertyChanged(() => Title);
            }
        }

        public string Message
        {
            get
            {
                return m_strMsg;
            }
            set
            {
                m_strMsg = value;
                RaisePropertyChanged(() => Message);
            }
        }

        public ICommand Apply
        {
            get
            {
                // The command is created lazily and cached, so every read of Apply returns the
                // same instance and bindings keep a stable reference.
                if (m_cmdOkBtnClicked == null)
                {
                    m_cmdOkBtnClicked = new MvxCommand(() =>
                    {
                        OnOkButtonClicked();
                    });
                }
                return m_cmdOkBtnClicked;
            }
        }

        public ICommand Cancel
        {
            get
            {
                // Uses the same lazy caching as Apply. The command is built without a CanExecute
                // condition, so it is always enabled.
                if (m_cmdCancelBtnClicked == null)
                {
                    m_cmdCancelBtnClicked = new MvxCommand(() =>
                    {
                        OnCancelButtonClicked();
                    });
                }
                return m_cmdCancelBtnClicked;
            }
        }

        /// <summary>
        /// Raised once per button click, before Close, with either OK or Cancel.
        /// </summary>
        public event DialogEvents.OnClosedEventHandler OnClosed;

        public event PageValidationEvents.OnErrorEventHandler OnError;

        #endregion IDialogViewModel
    }

    #endregion ConfirmationDialogViewModel
}
