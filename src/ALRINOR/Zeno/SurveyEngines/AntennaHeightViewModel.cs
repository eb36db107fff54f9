/*
 * Lets the user view and edit the survey antenna height in the current length unit, while the
 * stored setting stays in meters. The constructor reads the unit settings and the stored height,
 * and converts the height with a meter reference into the display unit. Apply converts back,
 * writes the survey settings, saves them and closes the dialog. Cancel only reports and closes.
 * Listeners learn the outcome through OnClosed, which is raised before the close.
 */
using System;
using System.Reflection;
using System.Windows.Input;
using log4net;
using MvvmCross.Core.ViewModels;
using ALRINOR.Zeno.SpatialReferences;
using ALRINOR.Zeno.Framework;

namespace ALRINOR.Zeno.SurveyEngines
{
    internal class AntennaHeightViewModel : MvxViewModel, IDialogViewModel, IDialogEvents, IAcceptCancelButtonViewModel
    {
        static private ILog log = LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);
        private const string c_strNumFormat = "F3";

        private double m_dAntennaHt = 0;
        private string m_strTitle = Strings.AntennaHt;
        private string m_strMsg = Strings.SetAntennaHt;

        private MvxCommand m_cmdOkBtnClicked;
        /// <summary>
        /// Meter reference used in both directions of conversion, so the displayed value and the
        /// saved value come from one round trip.
        /// </summary>
        private IScalarReference m_scalarRefMeter;

        private MvxCommand m_cmdCancelBtnClicked;

        // the unit string to be diaplayed in view
        private IScalarReference m_scalarRefCurrentUnit;
        private string m_strAcceptButtonText = Strings.Ok;
        private string m_strCancelButtonText = Strings.Cancel;

        /// <summary>
        /// Any failure here is logged and swallowed, leaving Height at 0 and the unit reference
        /// possibly unset.
        /// </summary>
        public AntennaHeightViewModel()
        {
            try
            {
                ISystemSettings l_systemSettings = ZenoApp.GetInstance().SystemSettings;
                m_scalarRefCurrentUnit = ((UnitSettings)l_systemSettings.Get(UnitSettings.Name)).UnitOfLength;

                IScalarReferenceFactory l_factory = new ScalarReferenceFactoryClass();
                m_scalarRefMeter = l_factory.GetScalarReferenceByType((int)alrinorScalarReferenceType.alrinorUnitMeters);

                double l_dAntennaHt = ((SurveySettings)l_systemSettings.Get(SurveySettings.Name)).AntennaHeight;
                // Converts the meter value into the display unit; for example, with a meters unit
                // a stored 1.5 shows as 1.5, and the OK handler converts back the same way.
                m_dAntennaHt = m_scalarRefMeter.Convert(l_dAntennaHt, m_scalarRefCurrentUnit);
            }
            catch (Exception err)
            {
                log.Error(err);
            }
        }

        public string Unit
        {
            get { return this.m_scalarRefCurrentUnit.Abbreviation; }
        }

        public double Height
        {
            get { return m_dAntennaHt; }
            set
            {
                m_dAntennaHt = value;
                RaisePropertyChanged(() => Height);
            }
        }

        private void OnOkButtonClicked()
        {
            try
            {
                // A NaN height returns from inside the try, so nothing is saved, OnClosed is not
                // raised and the Close call below is skipped, keeping the dialog open.
                if (double.IsNaN(m_dAntennaHt))
                {
                    return;
                }

                // Converts the entered height from the display unit back to meters, the unit the
                // survey settings hold.
                double l_dConVertedHt = m_scalarRefCurrentUnit.Convert(m_dAntennaHt, m_scalarRefMeter);

                ISystemSettings l_systemSettings = ZenoApp.GetInstance().SystemSettings;
                ((SurveySettings)l_systemSettings.Get(SurveySettings.Name)).AntennaHeight = l_dConVertedHt;
                // If Save throws, the catch logs it, OnClosed is not raised, and the dialog still
                // closes below.
                l_systemSettings.Save();
                

                // callback
                if(OnClosed != null)
                {
                    OnClosed(DialogViewResult.OK);
                }
            }
            catch (Exception err)
            {
                log.Error(err);
            }

            base.Close(this);
        }

        /// <summary>
        /// Raises OnClosed with Cancel and then closes; the settings are left untouched.
        /// </summary>
        private void OnCancelButtonClicked()
        {
            try
            {
                // callback
                if (OnClosed != null)
                {
                    OnClosed(DialogViewResult.Cancel);
                }
            }
            catch (Exception err)
            {
                log.Error(err);
            }

            base.Close(this);
        }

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
                // Created once on first read and cached, so bindings always receive the same
                // command instance.
                m_cmdOkBtnClicked = m_cmdOkBtnClicked ?? new MvxCommand(() => OnOkButtonClicked());
                return m_cmdOkBtnClicked;
            }
        }

        public ICommand Cancel
        {
            get
            {
                m_cmdCancelBtnClicked = m_cmdCancelBtnClicked ?? new MvxCommand(() => OnCancelButtonClicked());
                return m_cmdCancelBtnClicked;
            }
        }

        public event DialogEvents.OnClosedEventHandler OnClosed;

        public string AcceptButtonText
        {
            get
            {
                return this.m_strAcceptButtonText;
            }
            set
            {
                this.m_strAcceptButtonText = value;
                RaisePropertyChanged(() => this.AcceptButtonText);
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
                RaisePropertyChanged(() => this.CancelButtonText);
            }
        }
    }
}
