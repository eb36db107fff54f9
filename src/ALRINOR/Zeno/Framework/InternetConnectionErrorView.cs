/*
 * An activity that reports an internet connection problem by setting a fixed title and inflating
 * its layout. Beyond exposing the typed view model, it adds no logic of its own.
 */
using Android.App;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.AppCore;
using Android.OS;

namespace ALRINOR.Zeno.Framework
{
    [Activity]
    class InternetConnectionErrorView : ZenoActivity<InternetConnectionErrorViewModel>
    {
        public InternetConnectionErrorViewModel ViewModel { get { return base.ViewModel as InternetConnectionErrorViewModel; } }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            Title = ALRINOR.Zeno.AppCore.Strings.InternetConnectionProblemTitle;

            SetContentView(Resource.Layout.internet_connection_error_view);
        }
    }
}
