/*
 * Edits the survey occupation time as an averaging period in a dialog. The constructor copies the
 * stored SurveySettings occupation time into Period. The OK command checks Period and writes it
 * back to the same settings object before raising OnClosed, while Cancel raises OnClosed without
 * touching the settings. A period of zero or less raises OnValidationError instead and leaves the
 * dialog open.
 */
namespace ALRINOR.Zeno.AppCore
{
    using ALRINOR.Zeno.Framework;
    using log4net;
    using MvvmCross.Core.ViewModels;
    using System;
    using System.Reflection;

    public class AveragingDialogViewModel : MvxViewModel, IDialogEvents
    {
        #region fields

        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private int m_nPeriod;
        private string m_strTitle;

        #endregion fields

        #region constructors

        public AveragingDialogViewModel()
        {
            this.AcceptCancelMenubarViewModel = new OkCancelMenubarViewModel();
            // Both commands go through InvokeOnClosed, and only the OK result there leads to the
            // settings being written.
            this.AcceptCancelMenubarViewModel.Apply = new MvxCommand(() =>
                {
                    this.InvokeOnClosed(DialogViewResult.OK);
                });
            this.AcceptCancelMenubarViewModel.Cancel = new MvxCommand(() =>
                {
                    this.InvokeOnClosed(DialogViewResult.Cancel);
                });

            // Nothing here catches exceptions, so if the stored settings object is not a
            // SurveySettings the cast throws and construction fails.
            var device = (SurveySettings)ZenoApp.GetInstance().SystemSettings.Get(SurveySettings.Name);
            this.Period = device.OccupationTime;
        }

        #endregion constructors

        #region Properties

        public OkCancelMenubarViewModel AcceptCancelMenubarViewModel { get; set; }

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

        public int Period
        {
            get
            {
                return m_nPeriod;
            }
            set
            {
                m_nPeriod = value;
                RaisePropertyChanged(() => Period);
            }
        }

        #endregion Properties

        public delegate void OnValidationErrorEvent(string strMessage);

        public event OnValidationErrorEvent OnValidationError;

        public event DialogEvents.OnClosedEventHandler OnClosed;

        #region methods

        protected virtual void InvokeOnClosed(DialogViewResult result)
        {
            try
            {
                var device = (SurveySettings)ZenoApp.GetInstance().SystemSettings.Get(SurveySettings.Name);

                // Example: a Period of 0 or -3 raises OnValidationError and returns before
                // OnClosed, so listeners never see a close. A Period of 5 sets OccupationTime to 5
                // and then closes with OK.
                if (result == DialogViewResult.OK)
                {
                    if (this.Period <= 0)
                    {
                        this.OnValidationError?.Invoke(Strings.MsgAveragingValidationError);
                        return;
                    }

                    device.OccupationTime = this.Period;
                }

                if (this.OnClosed != null)
                {
                    this.OnClosed(result);
                }
            }
            catch (Exception e)
            {
                // Exceptions are only logged, so if one occurs before OnClosed is raised,
                // listeners are not told that the dialog closed.
                log.Error(e);
            }
        }

        #endregion methods
    }
}
