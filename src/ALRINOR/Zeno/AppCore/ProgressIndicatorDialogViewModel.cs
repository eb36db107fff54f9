/*
 * View model for a progress dialog that shows either a spinning circle or a bar, with optional
 * text above and below it and a menubar that offers only Cancel. Callers drive it by setting
 * Progress, Max, Type and the visibility properties, and Progress also flips Indeterminate when
 * its value leaves the range 0 to Max. Cancel sets the Canceled flag and raises
 * OnCancelButtonClick. Close sets IsClosed at once and raises OnClose on the main thread through
 * the MvvmCross dispatcher. Handler exceptions in both paths are logged, not thrown.
 */
using System;
using System.Reflection;
using System.Windows.Input;
using log4net;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform.Core;
using ALRINOR.Zeno.Framework;

namespace ALRINOR.Zeno.AppCore
{
    public class ProgressIndicatorDialogViewModel : MvxViewModel
    {
        /// <summary>The logger.</summary>
        private static readonly ILog log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>The title.</summary>
        private string m_strTitle;

        /// <summary>Cancel button command</summary>
        private ICommand m_CmdCancel;

        /// <summary>max progress value</summary>
        private int m_max = 100;

        /// <summary>Type of Indicator</summary>
        private IndicatorType m_type = IndicatorType.Bar;

        /// <summary>before progess info field</summary>
        private string m_strBeforeProgessInfo;

        /// <summary>after progess info field</summary>
        private string m_strAfterProgressInfo;

        /// <summary>top info visibility</summary>
        private ZenoVisibility m_eTopInfoVisibility;

        /// <summary>progress bar visibilty</summary>
        private ZenoVisibility m_eProgressBarVisibilty;

        /// <summary>after progress info visibility</summary>
        private ZenoVisibility m_eAfterProgressInfoVisibility;

        /// <summary>before progress info visibility</summary>
        private ZenoVisibility m_eBeforeProgessInfoVisibility;

        /// <summary>control the visibility of menu bar</summary>
        private bool m_showMenuBar;

        /// <summary>current progress</summary>
        private float m_progress;

        /// <summary>
        /// Starts true, so the indicator stays indeterminate until Progress is first set to a value
        /// from 0 to Max.
        /// </summary>
        private bool m_indeterminate = true;

        /// <summary>Cancel command clicked event</summary>
        public event EventHandler<EventArgs> OnCancelButtonClick;
        /// <summary>
        /// Raised by Close on the main thread, not on the thread that called Close.
        /// </summary>
        public event EventHandler<EventArgs> OnClose;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgressIndicatorDialogViewModel"/> class.
        /// </summary>
        public ProgressIndicatorDialogViewModel()
        {
            Canceled = false;
            // The CancelCommand setter also forwards to the menubar, but the menubar does not
            // exist yet at this point, so the next two lines wire it explicitly.
            CancelCommand = new MvxCommand(Cancel);
            AcceptCancelMenubarViewModel = new OkCancelMenubarViewModel();
            AcceptCancelMenubarViewModel.Cancel = CancelCommand;
            // Hides OK, leaving Cancel as the only menubar action.
            AcceptCancelMenubarViewModel.IsOkVisible = false;
            ShowMenuBar = true;
        }

        /// <summary>
        /// Gets or sets the AcceptCancelMenubarViewModel
        /// </summary>
        public OkCancelMenubarViewModel AcceptCancelMenubarViewModel { get; set; }

        public string AfterProgressInfo
        {
            get { return m_strAfterProgressInfo; }
            set
            {
                m_strAfterProgressInfo = value;
                RaisePropertyChanged(() => AfterProgressInfo);
            }
        }

        public ZenoVisibility AfterProgressInfoVisibility
        {
            get { return m_eAfterProgressInfoVisibility; }
            set
            {
                m_eAfterProgressInfoVisibility = value;
                RaisePropertyChanged(() => AfterProgressInfoVisibility);
            }
        }

        public string BeforeProgessInfo
        {
            get { return m_strBeforeProgessInfo; }
            set
            {
                m_strBeforeProgessInfo = value;
                RaisePropertyChanged(() => BeforeProgessInfo);
            }
        }

        public ZenoVisibility BeforeProgessInfoVisibility
        {
            get { return m_eBeforeProgessInfoVisibility; }
            set
            {
                m_eBeforeProgessInfoVisibility = value;
                RaisePropertyChanged(() => BeforeProgessInfoVisibility);
            }
        }

        public ZenoVisibility ProgressBarVisibilty
        {
            get { return m_eProgressBarVisibilty; }
            set
            {
                m_eProgressBarVisibilty = value;
                // IsCircleVisible and IsBarVisible both depend on this value, so their bindings
                // are refreshed as well.
                RaisePropertyChanged(() => ProgressBarVisibilty);
                RaisePropertyChanged(() => IsCircleVisible);
                RaisePropertyChanged(() => IsBarVisible);
            }
        }

        public string Title
        {
            get { return m_strTitle; }
            set
            {
                m_strTitle = value;
                RaisePropertyChanged(() => Title);
            }
        }

        public ZenoVisibility TitleVisibility
        {
            get { return m_eTopInfoVisibility; }
            set
            {
                m_eTopInfoVisibility = value;
                RaisePropertyChanged(() => TitleVisibility);
            }
        }

        public bool ShowMenuBar
        {
            get { return m_showMenuBar; }
            set
            {
                m_showMenuBar = value;
                RaisePropertyChanged(() => ShowMenuBar);
            }
        }

        public int Max
        {
            get { return m_max; }
            set
            {
                // Changing Max does not recompute Indeterminate; that happens only when Progress
                // is next set.
                m_max = value;
                RaisePropertyChanged(() => Max);
            }
        }

        public float Progress
        {
            get { return m_progress; }
            set
            {
                m_progress = value;
                // Out-of-range values switch to indeterminate mode: with Max 100, a value of 50
                // gives false, while 150 or -1 gives true.
                Indeterminate = m_progress > Max || m_progress < 0;
                RaisePropertyChanged(() => Progress);
            }
        }

        public bool Indeterminate
        {
            get { return m_indeterminate; }
            set
            {
                m_indeterminate = value;
                RaisePropertyChanged(() => Indeterminate);
            }
        }
        public IndicatorType Type
        {
            get { return m_type; }
            set
            {
                m_type = value;
                RaisePropertyChanged(() => Type);
                // IsCircleVisible and IsBarVisible are derived from Type, so bound views must be
                // told they changed too.
                RaisePropertyChanged(() => IsCircleVisible);
                RaisePropertyChanged(() => IsBarVisible);
            }
        }
        /// <summary>Gets the cancel command.</summary>
        ICommand CancelCommand
        {
            get { return m_CmdCancel; }
            set
            {
                m_CmdCancel = value;
                // Keeps the menubar's Cancel button bound to whatever command is stored here; this
                // step is skipped while the menubar is still null during construction.
                if (AcceptCancelMenubarViewModel != null) AcceptCancelMenubarViewModel.Cancel = m_CmdCancel;
                
                RaisePropertyChanged(() => CancelCommand);
            }
        }

        /// <summary>Observer flag that indicates if dialog has been canceled</summary>
        /// <value>The canceled.</value>
        public bool Canceled { get; set; }

        public bool IsClosed { get; set; }

        /// <summary>
        /// Gets value of the visibility of the spinning circle control
        /// </summary>
        public bool IsCircleVisible
        {
            // True only for Type Circle with ProgressBarVisibilty Visible. IsBarVisible is the Bar
            // counterpart, so at most one of the two is true.
            get { return m_type == IndicatorType.Circle && m_eProgressBarVisibilty == ZenoVisibility.Visible; }
        }

        /// <summary>
        /// Gets value of the visibility of the progress control
        /// </summary>
        public bool IsBarVisible
        {
            get { return m_type == IndicatorType.Bar && m_eProgressBarVisibilty == ZenoVisibility.Visible; }
        }
        /// <summary>
        /// Cancel dialog on users request
        /// </summary>
        public void Cancel()
        {
            try
            {
                // The flag is set before the event, so handlers and callers polling Canceled both
                // already see true; the dialog itself is not closed here.
                Canceled = true;
                if (OnCancelButtonClick != null)
                {
                    // Raised on the calling thread, unlike OnClose.
                    OnCancelButtonClick(this, EventArgs.Empty);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        public void Close()
        {
            // Set synchronously so callers can check it right away, even though the OnClose
            // handlers run later through the dispatcher.
            IsClosed = true;
            // Handlers run on the main thread through the dispatcher, so the try/catch sits inside
            // the action rather than around this call.
            MvxSingleton<IMvxMainThreadDispatcher>.Instance.RequestMainThreadAction(
            () =>
            {
                try
                {
                    if (OnClose != null)
                    {
                        OnClose(this, EventArgs.Empty);
                    }
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
            });
        }
        /// <summary>
        /// Decides which of IsCircleVisible or IsBarVisible can become true; a new dialog starts
        /// with Bar.
        /// </summary>
        public enum IndicatorType
        {
            /// <summary>Spinning Circle</summary>
            Circle = 0,

            /// <summary>Normal Bar</summary>
            Bar = 1
        }
    }
}
