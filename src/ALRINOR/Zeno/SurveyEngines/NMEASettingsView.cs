/*
 * An activity that shows the NMEA settings layout under its own title and forwards each resume to
 * an NMEASettingsViewModel. The null-conditional call skips this when the bound view model is of
 * another type.
 */
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;

using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Binding.Binders;
using ALRINOR.Zeno.Framework;

namespace ALRINOR.Zeno.SurveyEngines
{
    [Activity(Icon = "@drawable/settings")]
    public class NMEASettingsView : ZenoActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            this.Title = Strings.NMEASettingTitle;
            this.SetContentView(Resource.Layout.nmea_settings_view);
        }

        protected override void OnResume()
        {
            base.OnResume();
            (ViewModel as NMEASettingsViewModel)?.OnResume();
        }
    }
}
