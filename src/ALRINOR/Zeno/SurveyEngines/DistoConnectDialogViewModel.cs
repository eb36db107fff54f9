/*
 * Backs a connection-progress dialog that offers only a cancel action. Callers set plain bindable
 * values for the text and visibility of a top line, the text before and after a progress bar, and
 * the bar itself. The constructor builds one cancel command and hands it to an
 * OkCancelMenubarViewModel with OK hidden. Running that command raises OnClose and then
 * OnCancelButtonClick, so owners subscribe to those events to react.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.SpatialReferences;
using ALRINOR.Zeno.SurveyComputations;
using log4net;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.Disto.Devices;

namespace ALRINOR.Zeno.SurveyEngines
{
    internal class DistoConnectDialogViewModel : MvxViewModel
    {
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);

        private string m_afterProgressInfo;
        private ZenoVisibility m_afterProgressInfoVisibility;
        private string m_beforeProgessInfo;
        private ZenoVisibility m_beforeProgessInfoVisibility;
        private MvxCommand m_cancelClickCommand;
        private ICommand m_cancelCommand;
        private ZenoVisibility m_progressBarVisibilty;
        private string m_topInfo;
        private ZenoVisibility m_topInfoVisibility;

        public event EventHandler<EventArgs> OnCancelButtonClick;

        public event EventHandler<EventArgs> OnClose;

        public DistoConnectDialogViewModel()
        {
            // Close runs before Cancel, so OnClose handlers see the close first; if an OnClose
            // handler throws, the catch logs it and Cancel is skipped.
            this.CancelCommand = new MvxCommand(() =>
            {
                try
                {
                    this.Close();
                    this.Cancel();
                }
                catch (Exception err)
                {
                    log.Error(err);
                }
            });

            this.AcceptCancelMenubarViewModel = new OkCancelMenubarViewModel();
            // The menubar holds this same command instance, so its cancel button and CancelCommand
            // behave the same; assigning CancelCommand later does not update the menubar.
            this.AcceptCancelMenubarViewModel.Cancel = this.CancelCommand;
            this.AcceptCancelMenubarViewModel.IsOkVisible = false;
        }

        /// <summary>
        /// Set in the constructor with its OK button hidden, leaving cancel as the only action.
        /// </summary>
        public OkCancelMenubarViewModel AcceptCancelMenubarViewModel { get; set; }
        public string AfterProgressInfo
        {
            get
            {
                return this.m_afterProgressInfo;
            }

            set
            {
                this.m_afterProgressInfo = value;
                RaisePropertyChanged(() => this.AfterProgressInfo);
            }
        }

        public ZenoVisibility AfterProgressInfoVisibility
        {
            get
            {
                return this.m_afterProgressInfoVisibility;
            }

            set
            {
                this.m_afterProgressInfoVisibility = value;
                RaisePropertyChanged(() => this.AfterProgressInfoVisibility);
            }
        }

        public string BeforeProgessInfo
        {
            get
            {
                return this.m_beforeProgessInfo;
            }

            set
            {
                this.m_beforeProgessInfo = value;
                RaisePropertyChanged(() => this.BeforeProgessInfo);
            }
        }

        public ZenoVisibility BeforeProgessInfoVisibility
        {
            get
            {
                return this.m_beforeProgessInfoVisibility;
            }

            set
            {
                this.m_beforeProgessInfoVisibility = value;
                RaisePropertyChanged(() => this.BeforeProgessInfoVisibility);
            }
        }

        /// <summary>
        /// The setter raises a change notification so bound views pick up a replaced command.
        /// </summary>
        public ICommand CancelCommand
        {
            get { return this.m_cancelCommand; }
            set
            {
                m_cancelCommand = value;
                RaisePropertyChanged(() => this.CancelCommand);
            }
        }

        /// <summary>
        /// This and the other ZenoVisibility properties hold the enum's default value until a
        /// caller sets them.
        /// </summary>
        public ZenoVisibility ProgressBarVisibilty
        {
            get
            {
                return this.m_progressBarVisibilty;
            }

            set
            {
                this.m_progressBarVisibilty = value;
                RaisePropertyChanged(() => this.ProgressBarVisibilty);
            }
        }

        public string TopInfo
        {
            get
            {
                return this.m_topInfo;
            }

            set
            {
                this.m_topInfo = value;
                RaisePropertyChanged(() => this.TopInfo);
            }
        }

        public ZenoVisibility TopInfoVisibility
        {
            get
            {
                return this.m_topInfoVisibility;
            }

            set
            {
                this.m_topInfoVisibility = value;
                RaisePropertyChanged(() => this.TopInfoVisibility);
            }
        }

        /// <summary>
        /// Raises OnCancelButtonClick with empty args and does nothing without subscribers; it can
        /// also be called directly, apart from the cancel command.
        /// </summary>
        public void Cancel()
        {
            if (this.OnCancelButtonClick != null)
            {
                this.OnCancelButtonClick(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises OnClose with empty args when a handler is attached; it only signals, leaving the
        /// actual closing to subscribers.
        /// </summary>
        public void Close()
        {
            if (this.OnClose != null)
            {
                this.OnClose(this, EventArgs.Empty);
            }
        }
    }
}
