/*
 * An activity for coordinate system settings. It shows the spatial reference layout without up
 * navigation and adds bound OK/Cancel buttons into the dialog button holder. It listens to the
 * view model's validation errors and shows each one as a short toast.
 */
using System;

using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;

using MvvmCross.Binding.Droid.BindingContext;

using ALRINOR.Zeno.Framework;

namespace ALRINOR.Zeno.SurveyEngines
{
    [Activity(Icon = "@drawable/settings")]
    public class SpatialReferenceView : ZenoActivity
    {
        #region Private Data

        static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        void WizardPage_OnError(string Message)
        {
            // The application context lets the toast be shown without depending on this activity's
            // window.
            Toast.MakeText(Application.Context, Message, ToastLength.Short).Show();
        }

        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);
                this.Title = Strings.CoordinateSystem;
                this.SetContentView(Resource.Layout.spatial_reference);
                ShowUpNavigation = false;

                RelativeLayout buttonHolder = FindViewById<RelativeLayout>(Resource.Id.rlDialogButtonHolder);
                // The buttons are inflated through this activity's binding context, so their
                // commands bind to the same view model.
                View buttons = ((MvxAndroidBindingContext)BindingContext).BindingInflate(Resource.Layout.ok_cancel_button, null);
                // The OnError subscription on the next line casts the view model to
                // IPageValidationEvents, and a failed cast is logged like any other setup error.
                buttonHolder.AddView(buttons);

                ((IPageValidationEvents)ViewModel).OnError += WizardPage_OnError;
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }
    }
}
