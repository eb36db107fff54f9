/*
 * An activity that titles itself for GPS settings, shows the generic settings layout and notifies
 * a GPSSettingsViewModel on each resume.
 */
using Android.App;
using Android.OS;

using ALRINOR.Zeno.Framework;

namespace ALRINOR.Zeno.SurveyEngines
{
    [Activity(Icon = "@drawable/settings")]
    public class GPSSettingsView : ZenoActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            this.Title = Strings.SetGPSTitle;
            this.SetContentView(Resource.Layout.generic_settings_view);
        }

        protected override void OnResume()
        {
            // The null-conditional call skips the notification when the bound view model is of
            // another type.
            base.OnResume();
            (ViewModel as GPSSettingsViewModel)?.OnResume();
        }
    }
}
