/*
 * Builds a two-page wizard in fixed order, SearchBTDeviceViewModel then RadioRTKDetailsViewModel;
 * no page is activated here.
 */
using System.Collections.Generic;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GNSS;

namespace ALRINOR.Zeno.SurveyEngines
{
    internal class RadioWizard : Wizard
    {
        public RadioWizard()
        {
            this.Title = Strings.RadioWizard;

            this.Pages = new List<IWizardPage>();
            this.Pages.Add(new SearchBTDeviceViewModel());
            this.Pages.Add(new RadioRTKDetailsViewModel());
        }
    }
}
