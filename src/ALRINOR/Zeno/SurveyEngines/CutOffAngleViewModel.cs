/*
 * Lets the user adjust a cut-off angle through a slider-style integer ProgressValue and saves it
 * only when OK is pressed. The constructor reads the stored angle from
 * GNSSMeasurementEngine.Settings under key 15000 and turns it into both a slider position and a
 * display string. Each slider change rebuilds the angle and its text. OK writes the angle back
 * under the same key and saves the settings, while Cancel writes nothing. Both buttons raise
 * OnClosed with their result and then close the dialog.
 */
namespace ALRINOR.Zeno.SurveyEngines
{
    using System;
    using MvvmCross.Core.ViewModels;
    using System.Windows.Input;
    using ALRINOR.Zeno.GNSS;
    using System.Reflection;
    using log4net;
    using ALRINOR.Zeno.Framework;

    /// <summary>
    ///  ViewModel for CutOff Angle Page
    /// </summary>
    internal class CutOffAngleViewModel : MvxViewModel, IDialogViewModel, IDialogEvents, IAcceptCancelButtonViewModel
    {
        /// <summary>The Log utility for debug and exception handling.</summary>
        private static ILog log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Slider position; each step is worth 2 degrees of angle.
        /// </summary>
        private int m_nProgVal;
        private string m_strVal;
        /// <summary>
        /// The working angle. Only OK persists it, so slider moves before a Cancel are dropped.
        /// </summary>
        private double m_dAngle;
        private string m_strTitle = Strings.CutOffAngle;
        private string m_strMsg = Strings.SetCutOffAngle;
        private string m_strAcceptButtonText = Strings.Ok;
        private string m_strCancelButtonText = Strings.Cancel;
        private MvxCommand m_cmdOkBtnClicked;
        private MvxCommand m_cmdCancelBtnClicked;
        /// <summary>
        /// Settings object read in the constructor and written again by OnOkButtonClicked.
        /// </summary>
        private ISurveyEngineSettings m_surveyEngSettings;

        public CutOffAngleViewModel() : base()
        {
            try
            {
                m_surveyEngSettings = GNSSMeasurementEngine.Settings;
                object o = null;
                // Key 15000 is the same key that OnOkButtonClicked writes.
                m_surveyEngSettings.Get(15000, out o);
                // If the stored value is not a double, the angle stays 0 and CutOffAngle stays
                // null until the slider first moves.
                if (o is double)
                {
                    m_dAngle = (double)o;
                    // The cast applies to m_dAngle before the division, so the division is on
                    // integers. A stored 15.0 gives 15 / 2 = 7, and moving the slider back to 7
                    // yields 14, not 15.
                    m_nProgVal = (int)m_dAngle / 2;
                    m_strVal = GetCutOffAngleText();
                }    
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }            
        }

        public int ProgressValue
        {
            get
            {
                return this.m_nProgVal;
            }

            set
            {
                this.m_nProgVal = value;
               
                // Reverses the constructor mapping without clamping. For example, 10 becomes 20
                // degrees.
                m_dAngle = this.m_nProgVal * 2;
                // Goes through the CutOffAngle setter so the label raises its own change
                // notification before ProgressValue does.
                CutOffAngle = GetCutOffAngleText();
                this.RaisePropertyChanged(() => this.ProgressValue);
            }
        }

        public string CutOffAngle
        {
            get
            {
                return this.m_strVal;
            }

            set
            {
                m_strVal = value;
                this.RaisePropertyChanged(() => this.CutOffAngle);
            }
        }

        private string GetCutOffAngleText()
        {
            // Formats with the current culture and appends a degree sign. For example, 14 becomes
            // "14°".
            return m_dAngle.ToString()+"°";
        }

        /// <summary>Ok Button Clicked Event Handler.</summary>
        private void OnOkButtonClicked()
        {
            try
            {
                // Set and Save run before OnClosed. If either throws, OnClosed is skipped, but
                // Close below still runs.
                m_surveyEngSettings.Set(15000, m_dAngle);
                GNSSMeasurementEngine.Settings.Save();
                if (this.OnClosed != null)
                {
                    this.OnClosed(DialogViewResult.OK);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }

            Close(this);
        }

        /// <summary>Cancel Button Clicked Event Handler.</summary>
        private void OnCancelButtonClicked()
        {
            // Fire a Closed Event with DialogViewResult.Cancel result
            try
            {
                if (this.OnClosed != null)
                {
                    // Nothing is written to the settings here, so the stored angle is unchanged.
                    this.OnClosed(DialogViewResult.Cancel);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }

            Close(this);
        }

        //// UI Binding

        /// <summary>Gets or sets the dialog's Title string content.</summary>
        public string Title
        {
            get
            {
                return this.m_strTitle;
            }

            set
            {
                this.m_strTitle = value;
                this.RaisePropertyChanged(() => this.Title);
            }
        }

        /// <summary>Gets or sets the dialog's message string content.</summary>
        public string Message
        {
            get
            {
                return this.m_strMsg;
            }

            set
            {
                this.m_strMsg = value;
                this.RaisePropertyChanged(() => this.Message);
            }
        }

        /// <summary>Gets the Apply (OK) Button Command view/model binder.</summary>
        public ICommand Apply
        {
            get
            {
                // Created on first read and cached, so every binding gets the same command
                // instance.
                this.m_cmdOkBtnClicked = this.m_cmdOkBtnClicked ?? new MvxCommand(this.OnOkButtonClicked);
                return this.m_cmdOkBtnClicked;
            }
        }

        /// <summary>Gets the Close(Cancel) Button Command view/model binder.</summary>
        public ICommand Cancel
        {
            get
            {
                this.m_cmdCancelBtnClicked = this.m_cmdCancelBtnClicked ?? new MvxCommand(this.OnCancelButtonClicked);
                return this.m_cmdCancelBtnClicked;
            }
        }

        public event DialogEvents.OnClosedEventHandler OnClosed;
        public event PageValidationEvents.OnErrorEventHandler OnError;

        public string AcceptButtonText
        {
            get
            {
                return this.m_strAcceptButtonText;
            }

            set
            {
                this.m_strAcceptButtonText = value;
                this.RaisePropertyChanged(() => this.AcceptButtonText);
            }
        }

        public string CancelButtonText
        {
            get
            {
                return this.m_strCancelButtonText;
            }

            set
            {
                this.m_strCancelButtonText = value;
                this.RaisePropertyChanged(() => this.CancelButtonText);
            }
        }
    }
}
