/*
 * Shows a dialog fragment titled with the add-project-from text. It builds an alert on the current
 * top activity and sets the binding context. It subscribes to the view model's close event and
 * nests a bound content layout inside the custom frame of a base dialog layout. Whatever result
 * the view model reports on closing, the fragment dismisses itself.
 */
using System;
using System.Reflection;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.FullFragging.Fragments;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;
using ALRINOR.Zeno.Framework;

namespace ALRINOR.Zeno.ZenoMobile
{
    [Android.App.Activity]
    class ProjectManagementSelectSourceView : MvxDialogFragment
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
        private void OnCloseDialog(DialogViewResult eResult)
        {
            try
            {
                // Dismissing with state loss allowed avoids the exception Android raises when a
                // fragment is dismissed after the host activity has saved its state.
                DismissAllowingStateLoss();
            }
            catch (Exception err)
            {
                log.Error(null, err);
            }
        }

        public override Dialog OnCreateDialog(Bundle savedState)
        {
            // The builder is created outside the try, so a dialog is still returned if binding or
            // inflation fails; that dialog then has no custom view and no title.
            AlertDialog.Builder alert = new AlertDialog.Builder(Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity);
            try
            {
                // The binding context must be set before the view model is read and before
                // BindingInflate is called, since both use it.
                this.EnsureBindingContextSet(savedState);
                (ViewModel as IDialogEvents).OnClosed += OnCloseDialog;

                View dialogView = this.BindingInflate(Resource.Layout.DiaLog_ProjectManagementSelectSourceBase, null);
                RelativeLayout customFrame = dialogView.FindViewById<RelativeLayout>(Resource.Id.DialogCustomFrame);
                View view = this.BindingInflate(Resource.Layout.Layout_ProjectManagementSelectSource, null);
                customFrame.AddView(view);

                alert.SetView(dialogView);
                alert.SetTitle(Strings.AddProjectFrom);
            }
            catch (Exception e)
            {
                log.Error(e);
            }
            return alert.Create();
        }
    }
}
