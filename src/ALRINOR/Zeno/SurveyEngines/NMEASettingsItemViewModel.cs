/*
 * Settings list entry with a fixed NMEA title and subtitle that opens NMEASettingsViewModel when
 * selected; unlike the connecting entries, its subtitle ignores device connection state.
 */
using System;

namespace ALRINOR.Zeno.SurveyEngines
{
    public class NMEASettingsItemViewModel : AppCore.SettingsItemViewModel
    {
        public NMEASettingsItemViewModel() : base()
        {
            Title = Strings.NMEASettingTitle;
            Subtitle = Strings.NMEASettings;
        }

        public static Type ParentActivity
        {
            get;
            set;
        }

        protected override void Selected()
        {
                ShowViewModel<NMEASettingsViewModel>();
        }
    }
}
