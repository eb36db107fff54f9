/*
 * Shows the project editing form as an activity. It sets a host layout, then inflates two more
 * bound layouts into that layout's linear container: the project info form first, then a datum
 * transform button. Up navigation is turned off. On resume it asks any parent activity to rebuild
 * its options menu. Failures in either lifecycle step are logged and swallowed.
 */
using Android.App;
using Android.Widget;
using Android.OS;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Core.ViewModels;
using ALRINOR.Zeno.Framework;

using Android.Graphics;

using ALRINOR.Zeno.SurveyDevices;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platform;
using Android.Content;
using System;
using Android.Views;
using ALRINOR.Zeno.AppCore;

using System.Reflection;
using Android.Text;
using MvvmCross.Platform.Droid.Platform;
using MvvmCross.Droid.FullFragging.Fragments;
using MvvmCross.Platform.Droid;
using MvvmCross.Droid.FullFragging;
using String = System.String;
using ALRINOR.Zeno.SpatialReferences;

namespace ALRINOR.Zeno.ZenoMobile
{
    [Android.App.Activity(Icon = "@drawable/ic_folder_and_pen_dark")]
    public class ProjectEditView : ZenoActivity
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);

                Title = Strings.EditProject;

                // The host layout has to be set before FindViewById, because the container looked
                // up next is found only inside it.
                SetContentView(Resource.Layout.Layout_ManageProjectForm);

                ShowUpNavigation = false;

                // Both layouts are inflated through this activity's binding context with the same
                // container as parent, so they bind to the same view model.
                LinearLayout layout = FindViewById<LinearLayout>(Resource.Id.layout);
                (BindingContext as MvxAndroidBindingContext).BindingInflate(Resource.Layout.Layout_ProjectFormInfo, layout);
                (BindingContext as MvvmCross.Binding.Droid.BindingContext.MvxAndroidBindingContext).BindingInflate(Resource.Layout.Layout_DatumTransformButton, layout);
            }
            catch (Exception e)
            {
                log.Error(e);
            }
        }

        protected override void OnResume()
        {
            try
            {
                base.OnResume();

                // Parent is non-null only when this activity is embedded in another. On each
                // resume the host's options menu is invalidated so that it is rebuilt.
                if (Parent != null)
                {
                    Parent.InvalidateOptionsMenu();
                }
            }
            catch (Exception e)
            {
                log.Error(e);
            }
        }
    }
}
