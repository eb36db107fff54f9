/*
 * Builds a wizard titled Strings.DistoSetupTitle with one page, DistoControlOrientationViewModel,
 * and activates that page during construction.
 */
using System.Collections.Generic;
using System.Linq;
using ALRINOR.Zeno;
using ALRINOR.Zeno.Framework;

namespace ALRINOR.Zeno.SurveyEngines
{
    internal class DistoControlSetupWizard : Wizard
    {
        public DistoControlSetupWizard()
        {
            this.Title = Strings.DistoSetupTitle;

            this.Pages = new List<IWizardPage>();
            this.Pages.Add(new DistoControlOrientationViewModel());
            this.Pages.First().Activate();
        }
    }
}
