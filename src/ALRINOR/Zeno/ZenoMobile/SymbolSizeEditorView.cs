/*
 * Shows a symbol size editor as a bound dialog fragment. The editor layout is inflated and placed
 * inside the custom frame of the dialog layout. The alert is built on the current top activity and
 * titled from the view model. Any close result from the view model dismisses the fragment; setup
 * errors are logged, and null is returned in place of a dialog.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.FullFragging.Fragments;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;
using ALRINOR.Zeno.Framework;
using System;
using System.Reflection;

namespace ALRINOR.Zeno.ZenoMobile
{
    class SymbolSizeEditorView : MvxDialogFragment
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
        private void Dialog_OnClosed(DialogViewResult eResult)
        {
            Dismiss();
        }

        public override Dialog OnCreateDialog(Bundle savedState)
        {
            try
            {
                // The binding context comes first, because the view model casts and both
                // BindingInflate calls read it.
                this.EnsureBindingContextSet(savedState);
                (ViewModel as IDialogEvents).OnClosed += Dialog_OnClosed;
                View dialogView = this.BindingInflate(Resource.Layout.DiaLog_SymbolSizeEditor, null);
                RelativeLayout customFrame = dialogView.FindViewById<RelativeLayout>(Resource.Id.DialogCustomFrame);
                View view = this.BindingInflate(Resource.Layout.Layout_SymbolSizeEditor, null);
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
