/*
 * Settings entry for the cable detectors, titled from the survey device strings; selecting it
 * navigates to the cable detector settings view model, passing no parameters.
 */
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.Measuring;

namespace ALRINOR.Zeno.AppCore
{
    /// <summary>
    /// Settings entry that opens the cable detector settings
    /// </summary>
    public class CableDetectorsSettingsItemViewModel : SettingsItemViewModel
    {
        public CableDetectorsSettingsItemViewModel()
        {
            Title = ALRINOR.Zeno.SurveyDevices.Strings.SensorCategoryCableDetectorName;
        }

        protected override void Selected()
        {
            MvxExtensions.ShowViewModel<CableDetectorsSettingsViewModel>(null);
        }
    }
}
