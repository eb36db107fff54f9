/*
 * Dialog fragment for point information: it inflates a bound body, places a separately bound
 * header inside it, wraps both in an alert dialog and dismisses itself when the view model raises
 * OnClosed.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System;
using Android.Preferences;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Droid.FullFragging.Fragments;

using log4net;
using System.Reflection;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;
using MvvmCross.Binding.Droid.BindingContext;

namespace ALRINOR.Zeno.ZenoMobile
{
	class PointInfoView: MvxDialogFragment 
	{
		static log4net.ILog log = LogManager.GetLogger (MethodBase.GetCurrentMethod ().DeclaringType);
		Context m_context;
		public override Dialog OnCreateDialog(Bundle savedState)
		{
			// The builder is created before the try, so a failed setup still returns a dialog,
			// just without title or body.
			var builder = new AlertDialog.Builder (Mvx.Resolve<IMvxAndroidCurrentTopActivity> ().Activity);
			try{

				EnsureBindingContextSet(savedState);
				var view = this.BindingInflate(Resource.Layout.point_info_view, null) as View;
				var rlyt = view.FindViewById<RelativeLayout> (Resource.Id.rlyt_extreme_map);
				var vw = this.BindingInflate (Resource.Layout.point_info_header, null);
				// The header is inflated on its own and added into rlyt_extreme_map instead of
				// being part of the body layout.
				rlyt.AddView (vw);
				(ViewModel as ALRINOR.Zeno.Framework.IDialogEvents).OnClosed += 
					(ALRINOR.Zeno.Framework.DialogViewResult result) => 
					{
						Dismiss();
					};	
				builder.SetTitle(Strings.PointInfo);
				builder.SetView(view);
			}
			catch (Exception ex) {
				log.Error (ex);
			}
			return builder.Create ();
		}
	}
}
