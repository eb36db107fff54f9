/*
 * Android screens that show license details. Two activities inflate the same license overview
 * layout, and a dialog fragment wraps that layout plus an OK button in an alert dialog. The
 * overview activity binds its up-navigation to the view model and, on every resume, decides
 * whether to close, ask for a license or refresh. Each override catches and logs exceptions
 * instead of letting them reach Android.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using ALRINOR.Zeno.AppCore;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.FullFragging.Fragments;
using MvvmCross.Plugins.Messenger;

namespace ALRINOR.Zeno.Framework
{
	/// <summary>
	/// Page for the overview of the licenses details.
	/// </summary>
	[Activity(Icon = "@drawable/ic_licensing_dark")]
	internal class LicenseOverviewView : ZenoActivity
	{
		private static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		protected override void OnCreate(Bundle bundle)
		{
			try
			{
				base.OnCreate(bundle);

				Title = Strings.LicenseTitle;
				SetContentView(Resource.Layout.license_overview_view);

				// Two-way mode lets ShowUpNavigation follow AllowBackNavigation and also write
				// changes back to the view model.
				this.CreateBinding().For(item => item.ShowUpNavigation).
									 To<LicenseOverviewViewModel>(vm => vm.AllowBackNavigation).
									 Mode(MvxBindingMode.TwoWay).
									 Apply();
			}
			catch (Exception ex)
			{
				log.Error(ex);
			}
		}

		protected override void OnResume()
		{
			try
			{
				base.OnResume();
				var viewModel = (LicenseOverviewViewModel)this.ViewModel;
				// A requested close takes priority over the license request dialog, and Refresh
				// runs only when neither applies; these checks repeat on each resume.
				if (viewModel.RequestedClose)
				{
					Finish();
				}
				else if (viewModel.IsLicenseRequestDialogRequired())
				{
					viewModel.ShowLicenseRequestDialog();
				}
				else
				{
					viewModel.Refresh();
				}
			}
			catch (Exception ex)
			{
				log.Error(ex);
			}
		}

		public override void OnBackPressed()
		{
			try
			{
				// When back navigation is not allowed, the press is swallowed and the activity
				// stays open.
				if (((LicenseOverviewViewModel)this.ViewModel).AllowBackNavigation)
				{
					base.OnBackPressed();
				}
			}
			catch (Exception ex)
			{
				log.Error(ex);
			}
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			try
			{
				var itemId = item.ItemId;
				if (itemId == Android.Resource.Id.Home)
				{
					// The up button is routed through OnBackPressed so that the
					// AllowBackNavigation check also applies to it; returning true marks the item
					// as handled.
					OnBackPressed();
					return true;
				}
			}
			catch (Exception ex)
			{
				log.Error(ex);
			}
			return base.OnOptionsItemSelected(item);
		}
	}

	/// <summary>
    /// Activity for showing the details of the license
    /// </summary>
    [Activity(Icon="@drawable/ic_licensing_dark")]
    class LicenseInformationView : ZenoActivity
    {
		private static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		protected override void OnCreate(Bundle bundle)
		{
		    try
		    {
		        base.OnCreate(bundle);

		        Title = Strings.LicenseShowTitle;
		        // Reuses the overview layout, but unlike LicenseOverviewView it applies no binding
		        // here.
		        SetContentView(Resource.Layout.license_overview_view);
                
		    }
		    catch (Exception ex)
		    {
		        log.Error(ex);
		    }
		}

	    public override bool OnOptionsItemSelected(IMenuItem item)
	    {
	        try
	        {
	            var itemId = item.ItemId;
	            if (itemId == Android.Resource.Id.Home)
	            {
	                // This class has no back gate, so up simply acts as back.
	                OnBackPressed();
	                return true;
	            }
	        }
	        catch (Exception ex)
	        {
	            log.Error(ex);
	        }
	        return base.OnOptionsItemSelected(item);
	    }
    }

    /// <summary>
    /// Dialog for showing the details of an license.
    /// </summary>
    public class LicenseInformationDialogView : MvxDialogFragment<LicenseInformationDialogViewModel>
    {
        private void Dialog_OnClosed(DialogViewResult eResult)
        {
            Dismiss();
        }

        public override Android.App.Dialog OnCreateDialog(Bundle savedState)
        {
            // The builder takes the current top activity resolved from MvvmCross, so the dialog
            // attaches to whichever activity is in front.
            Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(MvvmCross.Platform.Mvx.Resolve<MvvmCross.Platform.Droid.Platform.IMvxAndroidCurrentTopActivity>().Activity);

            try
            {
                // pre fill views
                EnsureBindingContextSet(savedState);
                // Whatever result the view model closes with, the fragment is dismissed.
                ViewModel.OnClosed += Dialog_OnClosed;

                // The OK button is inflated into dataWrapper through the same binding context, so
                // it binds to this view model.
                var view = (BindingContext as MvvmCross.Binding.Droid.BindingContext.MvxAndroidBindingContext).BindingInflate(Resource.Layout.license_overview_view, null);

                // add button
                LinearLayout wrapper = view.FindViewById<LinearLayout>(Resource.Id.dataWrapper);
                (BindingContext as MvvmCross.Binding.Droid.BindingContext.MvxAndroidBindingContext).BindingInflate(Resource.Layout.ok_button, wrapper);

                alert.SetTitle(ViewModel.Title);
                alert.SetView(view);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            
            // If setup throws, the error is logged and a dialog without a title or view is still
            // returned.
            return alert.Create();
        }

        private static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }
}
