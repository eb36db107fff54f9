/*
 * Builds the antenna information dialog as an Android alert dialog bound to its view model.
 * OnCreateDialog inflates the antenna_info layout through the MvvmCross binding context, places a
 * bound single OK button bar into the layout's button holder, and takes the title from the view
 * model. The view model's OnClosed event reaches Dialog_OnClosed, which dismisses the fragment. A
 * failure while building is logged, and the builder still produces a dialog.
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
    class AntennaInfoView : MvxDialogFragment
    {

        private static readonly ILog log = LogManager.GetLogger
            (System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private Context m_context = null;

        /// <summary>
        /// Dismisses for every result value, so OK and any other close path end the same way.
        /// </summary>
        private void Dialog_OnClosed(DialogViewResult eResult)
        {
            Dismiss();
        }

        public override Dialog OnCreateDialog(Bundle savedState)
        {
            // The builder is created outside the try block, so a dialog can be returned even when
            // building the content fails.
            var dialogBuilder = new AlertDialog.Builder(Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity);
            try
            {
                // The binding context must be set before BindingInflate. The cast throws when the
                // view model is not an IDialogEvents; the catch below logs it.
                EnsureBindingContextSet(savedState);
                ((IDialogEvents)(this.ViewModel)).OnClosed += Dialog_OnClosed;
                View view = (BindingContext as MvxAndroidBindingContext).BindingInflate(Resource.Layout.antenna_info, null);

                RelativeLayout rlBottom = view.FindViewById<RelativeLayout>(Resource.Id.rlDialogButtonHolder);
                // This layout gets only an OK button, inflated through the shared binding context
                // so its command binds to the same view model.
                View okButtonView = (BindingContext as MvxAndroidBindingContext).BindingInflate(Resource.Layout.ok_button, null);
                rlBottom.AddView(okButtonView);

                dialogBuilder.SetTitle(((IDialogViewModel)(this.ViewModel)).Title);
                dialogBuilder.SetView(view);
            }
            catch (System.Exception ex)
            {
                // After a failure, the returned dialog holds only the steps that ran before the
                // exception.
                log.Error(ex);
            }

            return dialogBuilder.Create();
        }

    }
}
