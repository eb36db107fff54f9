/*
 * Runs the settings activity: OnCreate sets the title and turns off up navigation, and
 * OnViewModelSet sets the settings layout as the content view.
 */
using ALRINOR.Zeno.Framework;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;
using Android.Content;

namespace ALRINOR.Zeno.ZenoMobile
{
    using Android.App;
    using Android.Content.PM;
    using Android.OS;
    using Android.Support.V4.View;
    using Android.Util;
    using Android.Views;
    using Android.Widget;
    using Java.Lang;
    using log4net;
    using ALRINOR.Zeno.AppCore;
    using ALRINOR.Zeno.DataSources;
    using MvvmCross.Core.ViewModels;
    using MvvmCross.Binding.Droid.BindingContext;
    using Java.Util;

    [Activity(Icon = "@drawable/settings")]
    public class ZenoMobileSettingsView : ZenoActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            base.Title = Strings.Settings;

            this.ShowUpNavigation = false;
        }

        protected override void OnViewModelSet()
        {
            // The content view is set here rather than in OnCreate so the layout is inflated after
            // the view model exists, allowing its bindings to resolve.
            this.SetContentView (Resource.Layout.view_settings);
        }
    }
}
