/*
 * Dropbox variant of the download folder list that supplies its own folder-selection text and
 * returns to project management.
 */
using System;
using Android.App;
using ALRINOR.Zeno.AppCore;
using log4net;
using System.Reflection;

namespace ALRINOR.Zeno.ZenoMobile
{
	[Activity(Icon="@drawable/add_data")]
	public class ProjectArchiveDropBoxListView:ProjectArchiveDataListView
	{
		static log4net.ILog log = LogManager.GetLogger (MethodBase.GetCurrentMethod ().DeclaringType);
		protected override void OnCreate(Android.OS.Bundle bundle)
		{
			Title = ZenoMobile.Strings.DownloadFolder;
			base.OnCreate (bundle);
		}

		/// <summary>
		/// Replaces the folder-selection text of the base screen with the Dropbox string.
		/// </summary>
		protected override string SelectFolderText
		{
			get 
			{
				return ALRINOR.Zeno.AppCore.Strings.DropBoxFolderChooseText;
			}
		}

		override protected System.Type ParentActivity 
		{
			get {
				return typeof(ProjectManagementView);
			}
		}
	}
}
