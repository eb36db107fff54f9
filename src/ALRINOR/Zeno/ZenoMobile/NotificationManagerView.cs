/*
 * Notification manager screen that inflates its layout on creation and, on every resume, has its
 * view model raise change notices for all properties so bound controls reread current values.
 */
using Android.App;
using Android.OS;
using log4net;
using MvvmCross.Core.ViewModels;
using System;
using System.Reflection;

namespace ALRINOR.Zeno.ZenoMobile
{
	[Activity]
	public class NotificationManagerView : Framework.ZenoActivity
	{
		static log4net.ILog log = LogManager.GetLogger (MethodBase.GetCurrentMethod ().DeclaringType);
		protected override void OnCreate (Bundle bundle)
		{
			try {
				base.OnCreate (bundle);
				SetContentView(Resource.Layout.notification_manager_view);
			
			}
			catch (Exception ex) {
				log.Error (ex);
			}
		}

		protected override void OnResume ()
		{
			try {
				base.OnResume ();	
				((MvxNotifyPropertyChanged)ViewModel).RaiseAllPropertiesChanged ();
			}
			catch (Exception ex) {
				log.Error (ex);
			}
		}
	}
}
