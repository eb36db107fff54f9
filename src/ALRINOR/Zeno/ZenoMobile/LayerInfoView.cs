/*
 * Layer information screen that inflates a list and stretches it to the full height of its rows,
 * naming the table of contents as its parent.
 */
using System;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using ALRINOR.Zeno.Framework;
using log4net;
using System.Reflection;
namespace ALRINOR.Zeno.ZenoMobile
{
	[Activity(Icon="@drawable/settings")]
	public class LayerInfoView : ALRINOR.Zeno.Framework.ZenoActivity
	{
		static log4net.ILog log = LogManager.GetLogger (MethodBase.GetCurrentMethod ().DeclaringType);
		/// <summary>
		/// Sizes the list so every row shows at once: each row from the adapter is measured and
		/// summed, and one divider per gap between rows is added. For example three rows of 40
		/// pixels with a 2-pixel divider give 120 + 2 × 2 = 124. Without an adapter nothing
		/// changes.
		/// </summary>
		void SetListViewHeight(ListView lstView)
		{
			try{
				var adapter = lstView.Adapter;
				if(adapter == null){
					return;
				}
				// Unspecified mode ignores the size value, so rows are measured at their natural
				// width.
				int desiredWidth = View.MeasureSpec.MakeMeasureSpec(lstView.Width, MeasureSpecMode.Unspecified);
				int totalHeight = 0;
				for (int i = 0; i < adapter.Count; i++)
				{
					View item = adapter.GetView(i, null, lstView);
					item.Measure(desiredWidth, 0);
					totalHeight += item.MeasuredHeight;
				}

				ViewGroup.LayoutParams par = lstView.LayoutParameters;
				par.Height = totalHeight + (lstView.DividerHeight * (adapter.Count - 1));
				lstView.LayoutParameters = par;
				lstView.RequestLayout();		
			}
			catch (Exception ex) {
				log.Error (ex);
			}
		}
		protected override void OnCreate(Bundle bundle)
		{
			try{

			base.OnCreate(bundle);

			Title = ZenoMobile.Strings.LayerInfo;

			SetContentView (Resource.Layout.layer_info_view);
				ListView layerInfoView = (ListView)FindViewById (Resource.Id.layer_info_listView);
				// Sizing runs right after inflation; if no adapter is attached by then, the list
				// keeps its laid-out height.
				SetListViewHeight (layerInfoView);
			}
			catch (Exception ex) {
				log.Error (ex);
			}
		}
		override protected System.Type ParentActivity 
		{
			get {
				return typeof(TocView);
			}
		}
	}
}
