/*
 * Builds an alert dialog titled for position usage, whose body is a bound layout with the
 * position-usage picker added into its RelativeLayout frame. It dismisses itself when its view
 * model, which must implement IDialogEvents, raises OnClosed.
 */
using System;
using System.Reflection;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using log4net;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.FullFragging.Fragments;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;
using ALRINOR.Zeno.Framework;

namespace ALRINOR.Zeno.ZenoMobile
{
    internal class PositionUsageTypeDialogView : MvxDialogFragment
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private void OnDialogClosed(DialogViewResult eResult)
        {
            try
            {
                // DismissAllowingStateLoss closes the dialog even after the activity state has
                // been saved, where a plain dismiss would throw.
                DismissAllowingStateLoss();
            }
            catch (Exception e)
            {
                log.Error(null, e);
            }
        }

        public override Dialog OnCreateDialog(Bundle savedState)
        {
            AlertDialog.Builder builder = new AlertDialog.Builder(Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity);
            try
            {
                // A view model without IDialogEvents gives null here and the subscription throws,
                // which is logged.
                EnsureBindingContextSet(savedState);
                (ViewModel as IDialogEvents).OnClosed += OnDialogClosed;
                View view = (this.BindingContext as MvxAndroidBindingContext).BindingInflate(Resource.Layout.PositionUsage_TypeDialog, null);
                RelativeLayout verticalLayout = view.FindViewById<RelativeLayout>(Resource.Id.SetPositionUsageDialogViewFrame);
                // The picker is inflated with the same binding context, so it binds to the same
                // view model as the frame.
                View pickerView = (this.BindingContext as MvxAndroidBindingContext).BindingInflate(Resource.Layout.PositionUsagePicker, null);
                verticalLayout.AddView(pickerView);
                builder.SetTitle(Strings.SetPositionUsageTitle);

                builder.SetView(view);
            }
            catch (Exception e)
            {
                log.Error(e);
            }

            // Create runs even after a failure, so a dialog with missing content may be returned.
            return builder.Create();
        }
    }
}
