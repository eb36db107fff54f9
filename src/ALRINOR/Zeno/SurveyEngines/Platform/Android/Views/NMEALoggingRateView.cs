/*
 * Builds the Android alert dialog for an NMEA logging rate setting and dismisses it when the view
 * model reports that it closed. OnCreateDialog sets up the binding context, subscribes
 * Dialog_OnClosed to the view model's OnClosed event, inflates the nmea_logging_rate layout, adds
 * the shared OK/Cancel button layout into its button holder and takes the title from the view
 * model. If a step throws, the exception is logged and the method returns whatever dialog exists
 * by then, which may be null.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using ALRINOR.Zeno.Framework;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;

namespace ALRINOR.Zeno.SurveyEngines.Platform.Android.Views
{
    public class NMEALoggingRateView: ZenoDialog
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        //reset the dialog that is shown once a setting has been collected
        private void Dialog_OnClosed(DialogViewResult eResult)
        {
            // eResult is not read, so OK and Cancel both close the dialog the same way.
            Dismiss();
        }

        public override Dialog OnCreateDialog(Bundle savedState)
        {
            // create and return a dialog
            AlertDialog dlg = null;
            // The builder is created before the try block, so a failure to resolve the current top
            // activity is not logged here and propagates to the caller.
            AlertDialog.Builder dialogBuilder = new AlertDialog.Builder(Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity);

            try
            {

                // prevent create dialog recursion
                EnsureBindingContextSet(savedState);

                // get resets of dialog from view model
                (ViewModel as IDialogEvents).OnClosed += Dialog_OnClosed;

                //inflate the view
                View dlgView = (BindingContext as MvxAndroidBindingContext).BindingInflate(Resource.Layout.nmea_logging_rate, null);

                // If the layout has no rlDialogButtonHolder, FindViewById returns null, AddView
                // throws and the catch block logs it.
                RelativeLayout rlOkCancelButtonHolder = dlgView.FindViewById<RelativeLayout>(Resource.Id.rlDialogButtonHolder);
                // The buttons are inflated through the same binding context, so they bind to this
                // dialog's view model.
                View btnLayout = (BindingContext as MvxAndroidBindingContext).BindingInflate(Resource.Layout.ok_cancel_button, null);
                rlOkCancelButtonHolder.AddView(btnLayout);


                // If ViewModel does not implement IDialogViewModel, the as cast yields null,
                // reading Title throws, and the dialog is never created.
                dialogBuilder.SetTitle((ViewModel as IDialogViewModel).Title);

                dialogBuilder.SetView(dlgView);
                dlg = dialogBuilder.Create();
                // StateVisible asks Android to show the soft keyboard when the dialog window gets
                // focus.
                dlg.Window.SetSoftInputMode(SoftInput.StateVisible);
                
                
                
            }
            catch(Exception ex)
            {
                log.Error(ex);
            }
            // This is null when an exception occurred before Create ran.
            return dlg;
        }



    }
}
