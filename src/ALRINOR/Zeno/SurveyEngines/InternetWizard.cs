/*
 * Builds a three-page wizard: a server page, then SelectMountpointViewModel, then
 * InternetRTKDetailsViewModel. RealtimeDataServerManager.Count picks the first page: the server
 * list when any servers exist, otherwise a single-server page.
 */
using System.Collections.Generic;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GNSS;

namespace ALRINOR.Zeno.SurveyEngines
{
	internal class InternetWizard : Wizard
    {
        public InternetWizard()
        {
            this.Title = Strings.InternetWizard;

            this.Pages = new List<IWizardPage>();

            // if no servers are configured we go to the server dialog!
            if (GNSSMeasurementEngine.RealtimeDataServerManager.Count > 0)
            {
                Pages.Add(new NTRIPServersViewModel());
            }
            else
            {
                var ntripServerPage = new NTRIPServerViewModel();
                // Only the single-server page gets a back-reference to this wizard.
                ntripServerPage.Wizard = this;
                Pages.Add(ntripServerPage);
            }

            Pages.Add(new SelectMountpointViewModel());
            Pages.Add(new InternetRTKDetailsViewModel());
        }
    }
}
