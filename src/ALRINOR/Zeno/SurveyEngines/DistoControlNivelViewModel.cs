/*
 * Implements the wizard page contract with fixed answers, so the wizard can show this page by its
 * title and move past it with no sub-wizard and no parameters.
 */
using ALRINOR.Zeno.Framework;
using MvvmCross.Core.ViewModels;

namespace ALRINOR.Zeno.SurveyEngines
{
    using PageNavigationType = ALRINOR.Zeno.Framework.PageNavigationType;
    /// <summary>
    /// Levelling page with no state. Activate does nothing and Deactivate always lets the user
    /// leave in either direction, so nothing is saved here.
    /// </summary>
    internal class DistoControlNivelViewModel : MvxViewModel, IWizardPage
    {
        #region Events
        public event PageValidationEvents.OnErrorEventHandler OnError;
        #endregion

        #region Title

        string _title;

        #endregion

        #region Ctor
        public DistoControlNivelViewModel()
        {
            // The title is set through the property, so a change notification for Title is raised
            // during construction.
            Title = Strings.DistoNivelTitle;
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
            return true;
        }

        public bool HasWizard()
        {
            return false;
        }

        #endregion

        /// <summary>
        /// Assigned parameters are discarded, and reading them always returns null.
        /// </summary>
        public object[] Parameters
        {
            get { return null; }
            set { }
        }
        /// <summary>
        /// A null Wizard matches HasWizard returning false, so no nested pages follow this one.
        /// </summary>
        public IWizard Wizard { get { return null; } }

    }
}
