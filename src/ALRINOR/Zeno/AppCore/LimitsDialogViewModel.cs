/*
 * Dialog model for editing the three position accuracy limits (2D, 3D and height). The constructor
 * copies the current values from the shared PositionSettings into bindable properties, and the OK
 * and Cancel menubar commands both route to InvokeOnClosed. Only OK writes the edited values back
 * to the settings object. With either result, the limits are turned off when all three are NaN,
 * and then OnClosed reports the result to the caller.
 */
using System;
using MvvmCross.Core.ViewModels;
using log4net;
using System.Reflection;
using ALRINOR.Zeno.Framework;


namespace ALRINOR.Zeno.AppCore
{
    public class LimitsDialogViewModel : MvxViewModel, IDialogEvents
    {
        /// <summary>The logger.</summary>
        private static readonly ILog log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>Gets or sets the title of the dialog</summary>
        private string m_title;
        private double m_AccuravyLimit2D;
        private double m_AccuracyLimit3D;
        private double m_AccuracyLimitHeight;
        private ISystemSettings m_settings;
        private SolutionTypeViewModel m_currentSolutionType;
        private string m_metricUnit;

        /// <summary>
        /// Fixed at 2 for views that format the limits; it has no setter.
        /// </summary>
        public int NumberOfDecimals { get; } = 2;

        public LimitsDialogViewModel()
            : base()
        {
            // Get Current Settings
            m_settings = ZenoApp.GetInstance().SystemSettings;

            // Apply Ok Cancel MenubarViewModel
            AcceptCancelMenubarViewModel = new OkCancelMenubarViewModel();
            AcceptCancelMenubarViewModel.Apply = new MvxCommand(() =>
            {
                InvokeOnClosed(DialogViewResult.OK);
            });
            AcceptCancelMenubarViewModel.Cancel = new MvxCommand(() =>
            {
                InvokeOnClosed(DialogViewResult.Cancel);
            });
            // The length-unit abbreviation is read once here, so MetricUnit does not follow unit
            // changes made while this dialog instance exists.
            m_metricUnit = (m_settings.Get(UnitSettings.Name) as UnitSettings).UnitOfLength.Abbreviation;
            var positionSettings = m_settings.Get(PositionSettings.Name) as PositionSettings;
            // Edits live only in these properties until OK; Cancel leaves PositionSettings as it
            // was.
            AccuracyLimit2D = positionSettings.Limits.AccuracyLimit2D;
            AccuracyLimit3D = positionSettings.Limits.AccuracyLimit3D;
            AccuracyLimitHeight = positionSettings.Limits.AccuracyLimitHeight;
        }

        /// <summary>
        /// AcceptCancelMenubarViewModel command
        /// </summary>
        public OkCancelMenubarViewModel AcceptCancelMenubarViewModel { get; set; }
        public string Title
        {
            get { return m_title; }
            set
            {
                m_title = value;
                RaisePropertyChanged(() => Title);
            }
        }

        /// <summary>
        /// Each limit setter stores the value and notifies views on every set, even when the value
        /// is unchanged; nothing is validated here.
        /// </summary>
        public double AccuracyLimit2D {
            get { return m_AccuravyLimit2D; }
            set
            {
                m_AccuravyLimit2D = value;
                RaisePropertyChanged(() => AccuracyLimit2D);
            }
        }

        public double AccuracyLimit3D
        {
            get { return m_AccuracyLimit3D; }
            set
            {
                m_AccuracyLimit3D = value;
                RaisePropertyChanged(() => AccuracyLimit3D);
            }
        }

        public double AccuracyLimitHeight
        {
            get { return m_AccuracyLimitHeight; }
            set
            {
                m_AccuracyLimitHeight = value;
                RaisePropertyChanged(() => AccuracyLimitHeight);
            }
        }

        public string MetricUnit
        {
            get { return m_metricUnit; }
        }

        public SolutionTypeViewModel CurrentSolutionType
        {
            get { return m_currentSolutionType; }
            set
            {
                m_currentSolutionType = value;
                RaisePropertyChanged(() => CurrentSolutionType);
            }
        }

        public event DialogEvents.OnClosedEventHandler OnClosed;
        /// <summary>
        /// Errors anywhere in here, such as in the settings lookup, are logged and swallowed, and
        /// in that case OnClosed is not raised.
        /// </summary>
        protected virtual void InvokeOnClosed(DialogViewResult result)
        {
            try
            {
                var positionSettings = m_settings.Get(PositionSettings.Name) as PositionSettings;
                if (result == DialogViewResult.OK)
                {
                    positionSettings.Limits.AccuracyLimit2D = AccuracyLimit2D;
                    positionSettings.Limits.AccuracyLimit3D = AccuracyLimit3D;
                    positionSettings.Limits.AccuracyLimitHeight = AccuracyLimitHeight;
                }
                // Also runs for Cancel, so it judges the stored limits. For example, NaN, NaN, NaN
                // turns IsActive off, while NaN, 5, NaN leaves it as it was; this code never sets
                // it back to true.
                if (double.IsNaN(positionSettings.Limits.AccuracyLimit2D) && double.IsNaN(positionSettings.Limits.AccuracyLimit3D) && double.IsNaN(positionSettings.Limits.AccuracyLimitHeight))
                {
                     positionSettings.Limits.IsActive = false;
                }
                if (OnClosed != null)
                {
                    OnClosed(result);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }
    }
}
