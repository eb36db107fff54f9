/*
 * Shows the layer settings layout titled with Strings.LayerSettings and reports TocView as its
 * parent. The subclasses in these files reuse it unchanged or only retitle it.
 */
using System;
using System.Reflection;

using AndroidLog = Android.Util.Log;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;

using Java.Util;

namespace ALRINOR.Zeno.ZenoMobile
{
    [Activity(Icon = "@drawable/settings")]
    class LayerSettingsBaseView : Framework.ZenoActivity
    {
        private static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        protected override Type ParentActivity
        {
            get { return typeof(TocView); }
        }
        
        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);
                // The title is set here; a subclass that wants another title assigns it after
                // calling this method.
                Title = Strings.LayerSettings;

                this.SetContentView(Resource.Layout.LayerSettingsView);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }
    }
}
