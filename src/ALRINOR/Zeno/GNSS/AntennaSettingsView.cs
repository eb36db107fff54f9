/*
 * Shows the antenna settings screen: on creation it sets the title and the antenna settings
 * layout, and it reports the antenna search screen as its parent activity.
 */
using Android.App;
using System;

namespace ALRINOR.Zeno.GNSS
{
    [Activity(
        Icon = "@drawable/settings"
    )]
    public class AntennaSettingsView : ALRINOR.Zeno.Framework.ZenoActivity
    {
        static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);

            Title = ALRINOR.Zeno.SurveyEngines.Strings.AntennaSettings;

            SetContentView(ALRINOR.Zeno.SurveyEngines.Resource.Layout.antenna_settings_view);
        }
        

        /// <summary>
        /// The base class reads this type to find which screen is above this one.
        /// </summary>
        protected override Type ParentActivity
        {
           get
           {
              return typeof(ALRINOR.Zeno.SurveyEngines.AntennaSearchView);              
           }
        }

    }
}
