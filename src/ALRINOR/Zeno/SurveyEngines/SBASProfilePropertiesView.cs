 
/*
 * Opens the SBAS profile properties screen, with its label set by the Activity attribute and its
 * content from the rtk_profile_properties_view layout.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Log4NetAdapter = log4net.LogManager;
using log4net;
 
using ALRINOR.Zeno.Framework;
namespace ALRINOR.Zeno.SurveyEngines
{
  [Activity ( Label = "SBAS Profile Properties", Icon = "@drawable/settings" )]
  public class SBASProfilePropertiesView : ZenoActivity
  {
    protected override void OnCreate ( Bundle bundle )
    {
      base.OnCreate ( bundle );
 
      SetContentView ( Resource.Layout.rtk_profile_properties_view );
    }
  }
}
