/*
 * Settings list entry titled for GPS that shows its base class's connection subtitle and opens
 * GPSSettingsViewModel when selected.
 */
using ALRINOR.Zeno.GNSS;
using ALRINOR.Zeno.GNSS.Devices;

namespace ALRINOR.Zeno.SurveyEngines
{
    public class GPSSettingsItemViewModel : ConnectingSettingsItemViewModel
    {
        public GPSSettingsItemViewModel() : base()
        {
            Title = Strings.SetGPSTitle;
        }
        protected override void Selected()
        {
                ShowViewModel<GPSSettingsViewModel>();
        }
    }
}
