/*
 * Shows a bound dialog fragment titled from its view model. It sets the binding context and
 * subscribes to the view model's close event. It nests a bound content layout in the custom frame
 * of the symbol picker dialog layout and builds the alert on the current top activity. Any close
 * result dismisses the fragment; if setup throws, the error is logged and null is returned.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.FullFragging.Fragments;
using Android.Runtime;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;
using ALRINOR.Zeno.Framework;
using System.Reflection;

namespace ALRINOR.Zeno.ZenoMobile
{
    public class SymbolPickerDialogView : MvxDialogFragment
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Dismisses for every close result, OK or otherwise.
        /// </summary>
        private void Dialog_OnClosed(DialogViewResult eResult)
        {
            Dismiss();
        }

        public override Dialog OnCreateDialog(Bundle savedState)
        {
            try
            {
                // The view model must implement both IDialogEvents and IDialogViewModel. If it
                // doesn't, a cast yields null, the next call throws, and the method returns null
                // from the catch.
                this.EnsureBindingContextSet(savedState);
                (ViewModel as IDialogEvents).OnClosed += Dialog_OnClosed;
                View dialogView = this.BindingInflate(Resource.Layout.DiaLog_SymbolPicker, null);
                RelativeLayout customFrame = dialogView.FindViewById<RelativeLayout>(Resource.Id.DialogCustomFrame);
                View view = this.BindingInflate(Resource.Layout.Layout_ProjectManagementSelectSource, null);
                customFrame.AddView(view);

                AlertDialog.Builder alert = new AlertDialog.Builder(Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity);
                alert.SetTitle((ViewModel as IDialogViewModel).Title);
                alert.SetView(dialogView);
                return alert.Create();
            }
            catch (Exception err)
            {
                log.Error(null, err);
            }
            return null;
        }
    }
}
