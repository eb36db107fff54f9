/*
 * Builds the task tracker dialog as an Android alert dialog bound to its view model.
 * OnCreateDialog inflates the task_tracker_view layout through the MvvmCross binding context,
 * places a bound single OK button bar into the layout's button holder, and takes the title from
 * the view model. The view model's OnClosed event reaches Dialog_OnClosed, which dismisses the
 * fragment. A failure while building is logged, and a dialog is still created.
 */
using System;
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Views;

using Android.Content;
using ALRINOR.Zeno.Framework;
using log4net;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.FullFragging.Fragments;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;

namespace ALRINOR.Zeno.SurveyEngines
{
    class TaskTrackerView : MvxDialogFragment
    {

        private static readonly ILog log = LogManager.GetLogger
            (System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private Context m_context = null;

        public TaskTrackerView()
        {

        }

        /// <summary>
        /// Dismisses for every result value, so each close path ends the same way.
        /// </summary>
        private void Dialog_OnClosed(DialogViewResult eResult)
        {
            Dismiss();
        }

        public override Dialog OnCreateDialog(Bundle savedState)
        {
            // The builder is created outside the try block, so Create still runs when building the
            // content throws.
            var dialogBuilder = new AlertDialog.Builder(Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity);
            try
            {
                // The binding context must be set before BindingInflate. The cast throws when the
                // view model is not an IDialogEvents, and the catch logs it.
                EnsureBindingContextSet(savedState);
                ((IDialogEvents)(this.ViewModel)).OnClosed += Dialog_OnClosed;
                View view = (BindingContext as MvxAndroidBindingContext).BindingInflate(Resource.Layout.task_tracker_view, null);

                RelativeLayout rlBottom = view.FindViewById<RelativeLayout>(Resource.Id.rlDialogButtonHolder);
                // Only an OK button is added, inflated through the same binding context so its
                // command binds to this view model.
                View okButtonView = (BindingContext as MvxAndroidBindingContext).BindingInflate(Resource.Layout.ok_button, null);
                rlBottom.AddView(okButtonView);

                dialogBuilder.SetTitle(((IDialogViewModel)(this.ViewModel)).Title);
                dialogBuilder.SetView(view);
            }
            catch (System.Exception ex)
            {
                // After a failure, the dialog holds only the parts set before the exception.
                log.Error(ex);
            }

            return dialogBuilder.Create();
        }
    }
}
