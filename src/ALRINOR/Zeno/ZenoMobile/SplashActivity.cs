/*
 * Launcher activity that asks MvvmCross to show MapActivityViewModel and then finishes itself,
 * with NoHistory keeping it off the back stack. Exceptions are logged and not rethrown, so a
 * failure before Finish leaves the splash open.
 */
using Android.App;
using Android.OS;
using ALRINOR.Zeno.Framework;
using log4net;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.FullFragging.Views;
using System;
using System.Reflection;

namespace ALRINOR.Zeno.ZenoMobile
{
    [Activity(Theme = "@style/ZenoTheme.Splash", MainLauncher = true, NoHistory = true)]
    public class SplashActivity : MvxActivity
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);
                MvxExtensions.ShowViewModel<MapActivityViewModel>(null);
                this.Finish();
            }
            catch (Exception exc)
            {
                log.Error(exc);
            }
        }
    }
}
