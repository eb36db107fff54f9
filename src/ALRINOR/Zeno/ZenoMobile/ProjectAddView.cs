/*
 * Activity for adding a project: it sets the title and base layout, then bind-inflates the project
 * info layout into ListContainer so its fields bind to the activity's view model. Setup errors are
 * logged rather than thrown.
 */
using System;
using System.Reflection;
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Content.PM;

using MvvmCross.Binding.Droid.BindingContext;

using log4net;

using ALRINOR.Zeno.Framework;


namespace ALRINOR.Zeno.ZenoMobile
{
    [Activity(Icon = "@drawable/drawer_new_project")]
    public class ProjectAddView : ZenoActivity
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        protected override void OnCreate(Bundle bundle)
        {
            try
            {
            base.OnCreate(bundle);
            Title = Strings.ProjectAdd;
            SetContentView(Resource.Layout.AddProjectView);
            ShowUpNavigation = false;
            // The container comes from the layout set just above, so SetContentView has to run
            // first.
            LinearLayout container = FindViewById<LinearLayout>(Resource.Id.ListContainer);
            (this.BindingContext as MvxAndroidBindingContext).BindingInflate(Resource.Layout.ProjectInfoView, container);
            }
            catch (Exception e)
            {
                log.Error(e);
            }
        }
    }
}
