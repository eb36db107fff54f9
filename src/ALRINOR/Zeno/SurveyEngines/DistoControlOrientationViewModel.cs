/*
 * Supplies the orientation page that DistoControlChooseSetupViewModel places as the only page of
 * the tripod sub-wizard. It holds a bindable HideAssistant flag and a title, and saves the GNSS
 * engine settings when the user leaves it forward.
 */
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GNSS;
using MvvmCross.Core.ViewModels;

namespace ALRINOR.Zeno.SurveyEngines
{
    using PageNavigationType = ALRINOR.Zeno.Framework.PageNavigationType;
    /// <summary>
    /// Orientation page of the tripod sub-wizard. It never blocks navigation.
    /// </summary>
    internal class DistoControlOrientationViewModel : MvxViewModel, IWizardPage
    {
        #region Events
        public event PageValidationEvents.OnErrorEventHandler OnError;
        #endregion

        #region HideAssistant

        /// <summary>
        /// The flag starts false and changes only when something assigns the property.
        /// </summary>
        bool m_HideAssistant;

        #endregion

        #region Title

        string _title;

        #endregion

        #region Ctor
        public DistoControlOrientationViewModel()
        {
            Title = Strings.DistoOrientationTitle;
        }
        #endregion

        #region Properties

        public bool HideAssistant
        {
            get { return m_HideAssistant; }
            set
            {
                m_HideAssistant = value;
                // The change is raised on every assignment, even when the value is unchanged.
                RaisePropertyChanged(() => HideAssistant);
            }
        }

        #endregion

        #region IWizardPage Members

        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                this.RaisePropertyChanged(() => Title);
            }
        }

        public void Activate() { }

        public bool Deactivate(PageNavigationType eType)
        {
            // Forward navigation saves the GNSS engine settings, not the Disto settings that the
            // other setup pages write. Going back saves nothing, and both paths return true.
            if (eType == PageNavigationType.Next)
            {
                GNSSMeasurementEngine.Settings.Save();
                return true;
            }
            else
                return true;
        }

        public bool HasWizard()
        {
            return false;
        }

        #endregion

        /// <summary>
        /// Parameters are not used by this page, so assignments are ignored.
        /// </summary>
        public object[] Parameters
        {
            get { return null; }
            set { }
        }
        /// <summary>
        /// Null here, with HasWizard returning false, ends the tripod sub-wizard at this page.
        /// </summary>
        public IWizard Wizard { get { return null; } }

    }
}
