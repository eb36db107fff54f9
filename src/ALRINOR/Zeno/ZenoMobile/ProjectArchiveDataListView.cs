/*
 * Download folder listing that reuses the data list base screen and swaps in an adapter with one
 * row layout for files and another for directories. It names project management as its parent for
 * upward navigation and leaves the rest of the list behavior to the base class.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using ALRINOR.Zeno.AppCore;
using Android.OS;
using ALRINOR.Zeno.Framework;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Platform.Droid.Platform;
using MvvmCross.Platform;
using log4net;
using System.Reflection;
using System.Drawing;

namespace ALRINOR.Zeno.ZenoMobile
{
	[Activity(Icon="@drawable/add_data")]
	public class ProjectArchiveDataListView: DataListViewBase
	{
		static log4net.ILog log = LogManager.GetLogger (MethodBase.GetCurrentMethod ().DeclaringType);
		/// <summary>
		/// Adapter that chooses the row template per item, so files and directories can appear in
		/// one list.
		/// </summary>
		public class ProjectAchriveAdapter: MvxAdapter
		{
			public ProjectAchriveAdapter(Context context): base(context)
			{
			}

			public ProjectAchriveAdapter(Context context, IMvxAndroidBindingContext bindingContext) : base(context, bindingContext)
			{
				
			}

			/// <summary>
			/// Only a DataItem that is not a directory gets the file row; directories and any other
			/// object get the directory row, so -1 is never returned.
			/// </summary>
			public int GetTemplateIdForModel(object dataContext)
			{
				int nID = -1;
				if (dataContext is Framework.DataListViewModelBase.DataItem && !(dataContext as Framework.DataListViewModelBase.DataItem).IsDirectory)
				{
					nID = Resource.Layout.project_archive_data_item;
				} 
				else 
				{
					nID = Resource.Layout.project_archive_data_directory_item;
				}
				return nID;
			}

			#region implemented abstract members of MvxAdapter

			protected override View GetBindableView(View convertView, object dataContext)
			{
				var view = base.GetBindableView(convertView, dataContext, GetTemplateIdForModel(dataContext));
				return view;
			}

			protected override View GetView(int position, View convertView, ViewGroup parent, int templateId)
			{
				// The templateId argument is ignored; the template comes from the item at this
				// position.
				var view = GetBindableView(convertView, GetRawItem(position));
				return view;
			}

			#endregion
		}

		protected override System.Type ParentActivity {
			get {
				return typeof(ProjectManagementView);
			}
		}

		/// <summary>
		/// m_lvData is used only after base.OnCreate has run, and its adapter is then replaced; any
		/// exception in this method is dropped without logging.
		/// </summary>
		protected override void OnCreate(Bundle bundle)
		{
			try{
				
				base.OnCreate(bundle);

				Title = ZenoMobile.Strings.DownloadFolder;

				m_lvData.Adapter = new ProjectAchriveAdapter(this, BindingContext as MvxAndroidBindingContext);

			}
			catch(Exception) 
			{
				
			}
		}
	}
}
