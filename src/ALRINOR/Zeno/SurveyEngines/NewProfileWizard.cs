/*
 * Sets the wizard title from Strings.ProfileDetails and its two pages, a NewProfileViewModel
 * followed by a SelectProfileTypeViewModel.
 */
using ALRINOR.Zeno.Framework;
using System.Collections.Generic;

namespace ALRINOR.Zeno.SurveyEngines
{
    class NewProfileWizard :  Wizard
    {
        public NewProfileWizard()
        {
            Title = Strings.ProfileDetails;
            Pages = new List<IWizardPage> { 
                       new NewProfileViewModel(), 
                       new SelectProfileTypeViewModel()
                };            
        }
    }
}
