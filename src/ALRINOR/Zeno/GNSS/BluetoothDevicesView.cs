/*
 * Hosts the Bluetooth device search page as an activity. It loads the search layout, adds a bound
 * OK/Cancel button layout into its button holder, and shows the view model's validation errors as
 * short toasts. The error handler is attached in OnCreate and detached in OnDestroy, so the view
 * model stops calling into a destroyed activity.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.Droid.BindingContext;
using System;

namespace ALRINOR.Zeno.GNSS
{
    [Activity(Label = "Search Device", Icon = "@drawable/settings")]

    public class BluetoothDevicesView : ALRINOR.Zeno.Framework.ZenoActivity
    {
        static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public BluetoothDevicesView() { }

        private void WizardPage_OnError(string Message)
        {
            Toast.MakeText(Application.Context, Message, ToastLength.Short).Show();
        }
        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);
                SetContentView(ALRINOR.Zeno.SurveyEngines.Resource.Layout.search_bt_device_view);
                var relativeLayoutDlgButtonHolder = FindViewById<RelativeLayout>(ALRINOR.Zeno.SurveyEngines.Resource.Id.rlDlgButtonHolder);
                // The buttons are inflated through the MvvmCross binding context so their bindings
                // attach to this activity's view model. The null parent means they only join the
                // holder through the AddView call below.
                var okcanceldialogButtons = (BindingContext as MvxAndroidBindingContext).BindingInflate(ALRINOR.Zeno.SurveyEngines.Resource.Layout.ok_cancel_button, null);
                relativeLayoutDlgButtonHolder.AddView(okcanceldialogButtons);
                (ViewModel as ALRINOR.Zeno.Framework.IPageValidationEvents).OnError += this.WizardPage_OnError;
            }
            catch (System.Exception ex)
            {
                // Any failure is only logged, which can leave the page partly built. This includes
                // a view model that does not implement IPageValidationEvents, where the cast gives
                // null.
                log.Error(ex);
            }
        }


        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Unsubscribing runs after the base teardown, and a failure here is logged rather than
            // thrown.
            try
            {
                (ViewModel as ALRINOR.Zeno.Framework.IPageValidationEvents).OnError -= this.WizardPage_OnError;
            }
            catch (System.Exception ex)
            {
                log.Error(ex);
            }
        }
    }
}
