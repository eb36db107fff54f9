/*
 * Wizard host for the Disto setup pages; it passes itself as the first wizard parameter and leaves
 * the second null.
 */
namespace ALRINOR.Zeno.SurveyEngines
{
    internal class DistoControlWizardViewModel : WizardViewModel
    {
        #region Constructor
        public DistoControlWizardViewModel()
        {
            Wizard = new DistoControlSetupWizard();
            Wizard.Parameters = new object[] { this, null };
        }
        #endregion
    }
}
