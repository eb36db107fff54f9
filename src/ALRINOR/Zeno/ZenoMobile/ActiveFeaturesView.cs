/*
 * Inflates the active-features layout and passes each pause and resume on to its typed view model.
 * Every lifecycle step logs and swallows exceptions.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;

using MvvmCross.Binding.Droid.Views;

using AndroidListView = Android.Widget.ListView;
using AndroidView = Android.Views.View;


namespace ALRINOR.Zeno.ZenoMobile
{
    [Activity]
    public class ActiveFeaturesView : Framework.ZenoActivity<ActiveFeaturesViewModel>
    {
        private static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);
                this.SetContentView(Resource.Layout.ActiveFeaturesView);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        protected override void OnPause()
        {
            try
            {
                // The base call runs first, so if it throws, ViewModel.OnPause is skipped and only
                // the error is logged.
                base.OnPause();
                ViewModel.OnPause();
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        protected override void OnResume()
        {
            try
            {
                // Same order as in OnPause: if base.OnResume fails, ViewModel.OnResume does not
                // run.
                base.OnResume();
                ViewModel.OnResume();
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }
    }
}
