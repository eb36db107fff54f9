/*
 * Declares three Activity types that add no members to LayerAttributesBaseView. Each shows the
 * same attribute list, menu and action-mode behavior under its own activity class and with the
 * same settings icon.
 */
using Android.App;
using Android.Content;
using Android.Widget;
using Android.OS;
using Android.Views;

using AndroidView = Android.Views.View;

using MvvmCross.Binding.Droid.Views;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Platform;


using AppCore = ALRINOR.Zeno.AppCore;
using GIS = ALRINOR.Zeno.Geometry;

namespace ALRINOR.Zeno.ZenoMobile
{
	[Activity(Icon = "@drawable/settings")]
	public class LayerAttributesFeatureView : LayerAttributesBaseView
	{
	}
    
    [Activity(Icon = "@drawable/settings")]
    public class LayerAttributesCadView : LayerAttributesBaseView
    {
    }

    [Activity(Icon = "@drawable/settings")]
    public class LayerAttributesVirtualCadView : LayerAttributesBaseView
    {
    }
}
