/*
 * Layer settings activity with no members of its own; it behaves exactly like
 * LayerSettingsBaseView.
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
    class LayerSettingsVirtualCadView : LayerSettingsBaseView
    {
    }
}
