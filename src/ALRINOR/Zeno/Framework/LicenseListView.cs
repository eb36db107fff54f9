/*
 * A list activity with a fixed download-folder title. Its Home button leaves the activity
 * directly, skipping the view-model back step that the base OnBackPressed performs.
 */
using Android.App;
using Android.OS;
using Android.Views;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;
using log4net;

namespace ALRINOR.Zeno.Framework
{
    [Activity(Icon = "@drawable/add_data")]
    public class LicenseListView : DataListViewBase
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            Title = ALRINOR.Zeno.AppCore.Strings.DownloadFolder;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // Handled here before ZenoActivity sees it, so parent-activity navigation is not
                // used on this screen.
                case global::Android.Resource.Id.Home:
                    ActivityOnBackPressed();
                    return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
