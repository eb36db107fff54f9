/*
 * Builds the cutoff angle dialog as an Android alert dialog bound to its view model.
 * OnCreateDialog inflates the cutoff_angle layout through the MvvmCross binding context, adds a
 * bound OK/Cancel button bar into the layout's button holder, and takes the title from the view
 * model. The view model's OnClosed event reaches Dialog_OnClosed, which dismisses the fragment. A
 * failure while building is logged, and a dialog is still created.
 */
using System;

using Android.OS;
using Android.App;
using Android.Widget;

using ALRINOR.Zeno.Framework;
using log4net;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.FullFragging.Fragments;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;

namespace ALRINOR.Zeno.SurveyEngines
{

    class CutOffAngleView : MvxDialogFragment
    {
        private static readonly ILog log = LogManager.GetLogger
            (System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public CutOffAngleView()
        {

        }

        /// <summary>
        /// Dismisses for every result value; the result is left for the view model side.
        /// </summary>
        private void Dialog_OnClosed(DialogViewResult eResult)
        {
            Dismiss();
        }

        public override Dialog OnCreateDialog(Bundle savedState)
        {
            // The builder is created before the try block, so a dialog is returned even when a
            // later step throws.
            var dialogBuilder = new AlertDialog.Builder(Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity);
            try
            {
                // The binding context must exist before BindingInflate. The cast to IDialogEvents
                // throws for other view models, and the catch logs it.
                EnsureBindingContextSet(savedState);
                ((IDialogEvents)(this.ViewModel)).OnClosed += Dialog_OnClosed;

                var view = (BindingContext as MvxAndroidBindingContext).BindingInflate(Resource.Layout.cutoff_angle, null);

                var rlBottom = view.FindViewById<RelativeLayout>(Resource.Id.rlDialogButtonHolder);
                // The button bar shares the binding context, so OK and Cancel bind to the same
                // view model as the layout.
                var okCancelButtonView = (BindingContext as MvxAndroidBindingContext).BindingInflate(Resource.Layout.ok_cancel_button, null);
                rlBottom.AddView(okCancelButtonView);

                // Here the cast uses as, so a view model that is not an IDialogViewModel gives
                // null. The Title access then throws, and the catch below logs it.
                dialogBuilder.SetTitle((ViewModel as IDialogViewModel).Title);
                dialogBuilder.SetView(view);
            }
            catch(System.Exception ex)
            {
                log.Error(ex);
            }

            return dialogBuilder.Create();
        }
    }
}
