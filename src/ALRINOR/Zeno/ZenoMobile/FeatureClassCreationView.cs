/*
 * Screen for creating a new layer: it sets a localized title, inflates its layout and names the
 * table of contents screen as its parent for upward navigation.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using log4net;
using System;
using System.Reflection;
namespace ALRINOR.Zeno.ZenoMobile
{
	[Activity(Icon="@drawable/settings")]
	public class FeatureClassCreationView : ALRINOR.Zeno.Framework.ZenoActivity
	{
		protected override void OnCreate(Bundle bundle)
		{
			try {
				base.OnCreate(bundle);

				Title = ZenoMobile.Strings.NewLayer;

				SetContentView(Resource.Layout.feature_class_creation_view);
			}
			catch (Exception ex) {
				// A failure in base setup or inflation is only logged, so the activity can be left
				// without its content view.
				log.Error (ex);
			}
		}

		override protected System.Type ParentActivity 
		{
			get {
				return typeof(ZenoMobile.TocView);
			}
		}
		static log4net.ILog log = LogManager.GetLogger (MethodBase.GetCurrentMethod ().DeclaringType);
	}
}
