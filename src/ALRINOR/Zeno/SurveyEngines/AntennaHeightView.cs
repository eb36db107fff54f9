/*
 * Builds the antenna height dialog as an Android alert dialog whose content comes from the bound
 * view model. OnCreateDialog inflates the antenna_height layout through the MvvmCross binding
 * context, adds a bound OK/Cancel button bar into the layout's button holder, and takes the title
 * from the view model. Closing is driven by the view model: its OnClosed event reaches
 * Dialog_OnClosed, which dismisses the fragment. Any failure while building is logged, and a
 * dialog is still returned.
 */
using System;

using Android.OS;
using Android.App;
using Android.Widget;
using Android.Views;
using log4net;
using ALRINOR.Zeno.Framework;
using MvvmCross.Droid.FullFragging.Fragments;
using MvvmCross.Platform;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Platform.Droid.Platform;

namespace ALRINOR.Zeno.SurveyEngines
{
    class AntennaHeightView : ZenoDialog
    {
        private static readonly ILog log = LogManager.GetLogger
            (System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private Android.Content.Context m_context = null;

        public AntennaHeightView()
        {

        }

        /// <summary>
        /// Dismisses for every result value; the result only matters to whoever reads it from the
        /// view model.
        /// </summary>
        private void Dialog_OnClosed(DialogViewResult eResult)
        {
            Dismiss();
        }

        public override Dialog OnCreateDialog(Bundle savedState)
        {
           // The builder is created before the try block, so Create at the end still has a builder
           // to use when a later step throws.
           var dialogBuilder = new AlertDialog.Builder(Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity);
            try
            {
                // The binding context has to exist before BindingInflate below. The cast throws if
                // the view model does not implement IDialogEvents; the catch logs that, and the
                // dialog then has no way to close itself.
                EnsureBindingContextSet(savedState);
                ((IDialogEvents)(this.ViewModel)).OnClosed += Dialog_OnClosed;
                View view = (BindingContext as MvxAndroidBindingContext).BindingInflate(Resource.Layout.antenna_height, null);

                RelativeLayout rlBottom = view.FindViewById<RelativeLayout>(Resource.Id.rlDialogButtonHolder);
                // The button bar is inflated through the same binding context, so its buttons bind
                // to the same view model as the main layout.
                View okCancelButtonView = (BindingContext as MvxAndroidBindingContext).BindingInflate(Resource.Layout.ok_cancel_button, null);
                rlBottom.AddView(okCancelButtonView);

                dialogBuilder.SetTitle(((IDialogViewModel)(this.ViewModel)).Title);
                dialogBuilder.SetView(view);
            }
            catch (System.Exception ex)
            {
                // The dialog returned after a failure holds only the title or view that had been
                // set before the exception.
                log.Error(ex);
            }

            return dialogBuilder.Create();
        }

    }
}
