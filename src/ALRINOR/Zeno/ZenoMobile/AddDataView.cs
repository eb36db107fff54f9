/*
 * Dialog fragment titled with Strings.AddLayerFrom. It inflates the main layout with bindings,
 * places the import buttons layout inside that layout's inner RelativeLayout, and dismisses itself
 * when the view model raises its OnClosed event.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.FullFragging.Fragments;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;

namespace ALRINOR.Zeno.ZenoMobile
{
    [Activity(Icon = "@drawable/add_data")]
    public class AddDataView : MvxDialogFragment
    {
        private static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        
        /// <summary>
        /// Handler for the view model's OnClosed event; the result value is ignored.
        /// DismissAllowingStateLoss dismisses even after the host activity has saved its state.
        /// </summary>
        private void OnCloseDialog(Framework.DialogViewResult eResult)
        {
            try
            {
            this.DismissAllowingStateLoss();
            }
            catch (Exception ex)
            {
                log.Error(null, ex);
            }
        }

        public override Dialog OnCreateDialog(Bundle savedState)
        {
            // The builder uses the current top activity as its context. It is created outside the
            // try, so a dialog is still returned if a later step throws.
            var myDialogBuilder = new AlertDialog.Builder(Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity);
            try
            {
                // Must run before BindingInflate so the inflated views bind to this fragment's
                // view model.
                this.EnsureBindingContextSet(savedState);

                (ViewModel as Framework.IDialogEvents).OnClosed += OnCloseDialog;

                //INFO: find our main view/layout...
                #region main layout
                var dialogView = this.BindingInflate(Resource.Layout.MainView, null);
                var importButtonsGroup = dialogView.FindViewById<RelativeLayout>(Resource.Id.mainInnerLayout);

                //INFO: set binding stuff to our generic buttons....
                var importButtonsView = this.BindingInflate(Resource.Layout.ImportButtonView, null);

                // The button layout is inflated on its own and appended into mainInnerLayout of
                // the main layout.
                importButtonsGroup.AddView(importButtonsView);
                #endregion

                myDialogBuilder.SetView(dialogView);
                myDialogBuilder.SetTitle(Strings.AddLayerFrom);

            }
            catch (Exception ex)
            {
                log.Error(ex);
            }

            return myDialogBuilder.Create();
        }
    }
}
