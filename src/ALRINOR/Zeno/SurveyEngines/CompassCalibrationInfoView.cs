/*
 * Builds a modal dialog showing the compass calibration animation. It inflates a bound layout on
 * the current top activity and plays a GIF from the app's assets inside a WebView. The dialog is
 * cancelled when the view model raises OnClose.
 */
using Android.OS;
using MvvmCross.Platform.Droid.Views;
using MvvmCross.Droid.FullFragging.Fragments;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.Droid.BindingContext;
using Android.App;
using Android.Webkit;
using System;
using ALRINOR.Zeno.Framework;
using MvvmCross.Platform.Droid.Platform;
using MvvmCross.Platform;

namespace ALRINOR.Zeno.SurveyEngines
{
    public class CompassCalibrationInfoView : MvxDialogFragment<CompassCalibrationInfoViewModel>
    {
        #region Private Data

        static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity);
            try
            {
                // The binding context must exist before BindingInflate, or the cast below has
                // nothing to inflate with.
                EnsureBindingContextSet(savedInstanceState);

                View view = ((MvxAndroidBindingContext)BindingContext).BindingInflate(
                    Resource.Layout.compass_calibration_view, null);

                WebView webview = view.FindViewById<WebView>(Resource.Id.ivConnImg);
                // The GIF is wrapped in an HTML page so the WebView plays the animation and
                // width:100% scales it to the dialog's width.
                webview.LoadDataWithBaseURL(null, "<html><head/><body><img src='file:///android_asset/compass_calibration.gif' style='width:100%;'/></body></html>", "text/html", "utf8", null);

                builder.SetView(view);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }

            // The dialog is created outside the try, so a dialog without the custom view is still
            // returned if inflation fails.
            Android.App.AlertDialog dialog = builder.Create();
            // Touches outside the dialog do not dismiss it; it closes through the view model's
            // OnClose or the back key.
            dialog.SetCanceledOnTouchOutside(false);

            if(ViewModel!=null)
            {
                ViewModel.OnClose += (object sender, EventArgs args)=> {
                    dialog.Cancel();
                };
            }
            return dialog;
        }
    }
}
