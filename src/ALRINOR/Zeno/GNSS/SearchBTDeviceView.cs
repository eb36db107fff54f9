/*
 * Fragment version of the Bluetooth device search page. It inflates the search layout through the
 * MvvmCross binding context and shows the view model's validation errors as short toasts. The
 * error handler is attached when the view is created and detached when it is destroyed, so
 * recreating the view does not stack subscriptions.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.FullFragging.Fragments;
using System;

namespace ALRINOR.Zeno.GNSS
{
    [Activity(Label = "Search Device", Icon = "@drawable/settings")]
    public class SearchBTDeviceView : MvxFragment
    {
        static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        public SearchBTDeviceView() { }

        private void WizardPage_OnError(string Message)
        {
            Toast.MakeText(Application.Context, Message, ToastLength.Short).Show();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base result is thrown away, and the bound layout below is returned instead, with
            // no parent container. A failure here is not caught.
            base.OnCreateView(inflater, container, savedInstanceState);

            (ViewModel as ALRINOR.Zeno.Framework.IPageValidationEvents).OnError += this.WizardPage_OnError;
            return (BindingContext as MvxAndroidBindingContext).BindingInflate(ALRINOR.Zeno.SurveyEngines.Resource.Layout.search_bt_device_view, null);
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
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
