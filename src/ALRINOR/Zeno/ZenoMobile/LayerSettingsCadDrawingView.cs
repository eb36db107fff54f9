/*
 * Layer settings activity that reuses the base layout but shows Strings.GroupSettings as its
 * title.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace ALRINOR.Zeno.ZenoMobile
{
    [Activity(Icon = "@drawable/settings")]
    class LayerSettingsCadDrawingView : LayerSettingsBaseView
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Must follow base.OnCreate, which sets the LayerSettings title that this line
            // replaces.
            Title = Strings.GroupSettings;
        }
    }
}
