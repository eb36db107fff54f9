/*
 * A concrete data-list activity. After base setup it takes its title from the view model's Title,
 * falls back to the download-folder string when that title is null or empty, and turns off the up
 * arrow.
 */
using Android.App;
using Android.OS;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;
using log4net;

namespace ALRINOR.Zeno.Framework
{
    [Activity(Icon = "@drawable/add_data")]
    public class DataListView : DataListViewBase
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            string title = ViewModel.Title;
            Title = (title!=null&&title.Length>0) ? title : Strings.DownloadFolder;
            ShowUpNavigation = false;
        }
    }
}
