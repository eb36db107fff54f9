/*
 * An Android activity for the About screen: on creation it sets its title and hides up navigation,
 * and once a view model is set it loads its layout by numeric resource id.
 */
namespace ALRINOR.Zeno.ZenoMobile.Platform.Android.Views
{
    using global::Android.App;
    using global::Android.Content;
    using global::Android.OS;
    using global::Android.Runtime;
    using global::Android.Views;
    using global::Android.Widget;

    using ALRINOR.Zeno.Framework;

    [Activity(Icon = "@drawable/settings")]
    public class AboutZenoMobileView : ZenoActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            this.Title = Strings.About;
            this.ShowUpNavigation = false;
        }

		protected override void OnViewModelSet()
		{
            this.SetContentView(2130903222);
		}
	}
}
