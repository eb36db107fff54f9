/*
 * Displays a screen for measuring the control pole height, titled from the string resources and
 * built entirely from the dc_pole_measure_height layout.
 */
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Log4NetAdapter = log4net.LogManager;
using log4net;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.ExtensionMethods;

namespace ALRINOR.Zeno.SurveyEngines
{
  [Activity ( Icon = "@drawable/disto_settings" )]
  public class DistoControlPoleMeasureHeightView : ZenoActivity
  {
    protected override void OnCreate ( Bundle bundle )
    {
      base.OnCreate ( bundle );

      // The title is set before the content view; neither step is guarded by a try block.
      Title = Strings.DistoMeasureHeightTitle;
      SetContentView ( Resource.Layout.dc_pole_measure_height );
    }
  }
}
