/*
 * Shows the WMS connection layout as a bound dialog. The layout is nested in the custom frame of
 * the basic dialog layout, and the dialog is titled from its view model. The view model's close
 * event dismisses it for any result. Touches outside the dialog do not cancel it.
 */
using System;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using ALRINOR.Zeno.Framework;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;

namespace ALRINOR.Zeno.ZenoMobile
{
    class WmsConnectionView : ZenoDialog
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            // Built before the try, so a dialog without a custom view or title is still created
            // and returned if binding or inflation fails.
            AlertDialog.Builder alert = new AlertDialog.Builder(Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity);
            try
            {
                this.EnsureBindingContextSet(savedInstanceState);
                (ViewModel as WmsConnectionViewModel).OnClosed += (result) =>
                {
                    Dismiss();
                };

                var dialog = this.BindingInflate(Resource.Layout.DiaLog_Basic, null);
                var view = this.BindingInflate(Resource.Layout.Layout_WmsConnection, null);
                dialog.FindViewById<RelativeLayout>(Resource.Id.DialogCustomFrame).AddView(view);

                alert.SetView(dialog);
                alert.SetTitle(((WmsConnectionViewModel)ViewModel).Title);
            }
            catch (Exception e)
            {
                log.Error(e);
            }
            Dialog dlg = alert.Create();
            // Only outside touches are disabled as a way to cancel; the Back key is governed
            // separately and is not affected here.
            dlg.SetCanceledOnTouchOutside(false);
            return dlg;
        }
    }
}
