/*
 * Dialog model that asks the user to calibrate the compass while its accuracy is below a threshold
 * and dismisses itself once the accuracy recovers. Show compares the compass accuracy with
 * MinimalAccuracy; if it is lower, Show subscribes to accuracy changes and displays the dialog. A
 * reported accuracy at or above the threshold calls Close. Close and Cancel each raise their own
 * event and then unsubscribe. The cancel command runs Close and then Cancel, so subscribers to
 * both events are notified.
 */
using System;
using System.Windows.Input;
using ALRINOR.Zeno.AppCore;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using ALRINOR.Zeno.Framework;

namespace ALRINOR.Zeno.SurveyEngines
{

    public class CompassCalibrationInfoViewModel : MvxViewModel
    {
        private readonly ICompass m_Compass;

        public event EventHandler<EventArgs> OnCancel;
        public event EventHandler<EventArgs> OnClose;

        private ICommand m_cancelCommand;
        /// <summary>
        /// Defaults to high, so Show displays the dialog for any accuracy that compares below high.
        /// </summary>
        private SensorAccuracy m_minimalAccuracy = SensorAccuracy.AccuracyHigh;
        
        public CompassCalibrationInfoViewModel()
        {
            CancelCommand = new MvxCommand(() =>
            {
                try
                {
                    Close();
                    Cancel();
                }
                catch(Exception excp)
                {
                    log.Error(excp);
                }
            });
            AcceptCancelMenubarViewModel = new OkCancelMenubarViewModel();
            AcceptCancelMenubarViewModel.Cancel = CancelCommand;
            // Only cancel is offered; otherwise the dialog ends itself when the accuracy is
            // reached.
            AcceptCancelMenubarViewModel.IsOkVisible = false;
            m_Compass = Mvx.Resolve<ICompass>();
        }

        protected override void InitFromBundle(MvvmCross.Core.ViewModels.IMvxBundle parameters)
        {
            base.InitFromBundle(parameters);
        }

        public OkCancelMenubarViewModel AcceptCancelMenubarViewModel { get; set; }

        public ICommand CancelCommand
        {
            get { return m_cancelCommand; }
            set
            {
                m_cancelCommand = value;
                RaisePropertyChanged(() => CancelCommand);
            }
        }

        public void Cancel()
        {         
            if (OnCancel != null)
            {
                OnCancel(this, EventArgs.Empty);
            }
            // Both Cancel and Close unsubscribe, so the handler is removed whichever one ends the
            // dialog.
            StopCalibration();
        }

        public void Close()
        {
            if (OnClose != null)
            {
                OnClose(this, EventArgs.Empty);
            }
            StopCalibration();
        }

        public void Show()
        {
            // The comparison depends on the ordering of the SensorAccuracy values.
            if (m_Compass.Accuracy < MinimalAccuracy)
            {
                // The handler is subscribed before the dialog is shown, so an improvement that
                // arrives while the dialog opens still closes it.
                StartCalibration();
                this.ShowDialogViewModel(this);
            }
        }

        public SensorAccuracy MinimalAccuracy
        {
            get { return m_minimalAccuracy; }
            set { m_minimalAccuracy = value; }
        }

        void CompassServiceOnOnAccuracyChangedEvent(SensorAccuracy accurancy)
        {
            // Any accuracy equal to or better than the threshold ends the dialog through Close,
            // which also unsubscribes this handler.
            if (accurancy >= MinimalAccuracy)
                Close();
        }

        void StartCalibration()
        {
            ((ISensorEvents)m_Compass).OnAccuracyChanged += CompassServiceOnOnAccuracyChangedEvent;
        }

        void StopCalibration()
        {
            ((ISensorEvents)m_Compass).OnAccuracyChanged -= CompassServiceOnOnAccuracyChangedEvent;
        }

        private static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);
    }
}
