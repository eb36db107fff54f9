using System;
using System.IO;
using System.Linq;
using System.Threading;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.ZenoMobile;
using Dropbox.Api;
using MvvmCross.Core.ViewModels;
using Xunit;
using static ZenoMobile.Tests.LayerJobTests;

namespace ZenoMobile.Tests
{
	/// <summary>The Dropbox jobs inside the started app, against the local Dropbox service.</summary>
	public class CloudJobTests
	{
		/// <summary>A Dropbox account of the local service; its files are kept in the returned folder.</summary>
		static string AddAccount(out string token)
		{
			string id = "dbid-" + Guid.NewGuid().ToString("N");
			token = "token-" + id;
			LocalDropbox.AddAccount(token, id, "Field Crew");
			return Path.Combine(LocalDropbox.DataFolder, id);
		}

		[Fact]
		public void DatasetPickedInDropboxIsDownloadedToTheDownloadsAndImported() => AppProcess.Run(typeof(CloudJobTests), nameof(BrowseDropboxBody));

		public static void BrowseDropboxBody()
		{
			var app = OpenProject();
			string folder = AddAccount(out string token);
			Directory.CreateDirectory(Path.Combine(folder, "Survey"));
			File.WriteAllText(Path.Combine(folder, "Survey", "Site.dat"), CoordinateSystemJobTests.Dataset);
			// linked before, as the start reads it from the settings
			((DropBoxSettings)app.SystemSettings.Get(DropBoxSettings.Name)).Token = token;
			ALRINOR.Zeno.CloudStorage.DropBox.DropBoxStorageClient.Instance.Token = token;

			var page = CoordinateSystemJobTests.Page(ALRINOR.Zeno.Utilities.CoordUtil.GetGeographicCoordinateSystemForWGS84());
			page.ItemClicked.Execute(page.Items[0]);
			var recent = Screen<ALRINOR.Zeno.SurveyEngines.LastUsedCoordinateSystemDialogViewModel>();
			var imported = new CountdownEvent(1);
			var subscription = MvvmCross.Platform.Mvx.Resolve<MvvmCross.Plugins.Messenger.IMvxMessenger>().Subscribe<ALRINOR.Zeno.SurveyEngines.TRFSETDatImportedMessage>(_ => { if (!imported.IsSet) imported.Signal(); });
			recent.AddDataSources[ALRINOR.Zeno.AppCore.Strings.TransferDropBox].Execute(null);
			Screen<DropBoxListViewModel>();
			ProjectScreensTests.TapRow(Android.App.Activity.CurrentActivity.Window.DecorView, "Survey");
			ProjectScreensTests.TapRow(Android.App.Activity.CurrentActivity.Window.DecorView, "Site");
			Assert.True(imported.Wait(30000));

			string downloads = Path.Combine(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads).AbsolutePath, "Dropbox");
			string copy = Assert.Single(Directory.GetFiles(downloads, "Site.dat", SearchOption.AllDirectories));
			Assert.Matches(@"^\d{8}_\d{6}$", Path.GetFileName(Path.GetDirectoryName(copy)));
			Assert.NotNull(new ALRINOR.Zeno.SpatialReferences.SpatialReferenceFactoryClass().GetSpatialReferenceSet("").GetSpatialReferenceByName("Site ED50"));
		}
	
		/// <summary>Chooses the item of the menu as a tap on it does (the menu holds no views to tap here).</summary>
		static void Tap(Android.Views.IMenuItem item) =>
			((Android.Views.IMenuItemOnMenuItemClickListener)item.GetType().GetField("Listener", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(item)).OnMenuItemClick(item);

		static Android.Views.IMenuItem Item(Android.Views.IMenu menu, string title) =>
			Enumerable.Range(0, menu.Size()).Select(menu.GetItem).Single(i => i.TitleFormatted.ToString() == title);

		/// <summary>Taps the item of the list's action bar titled <paramref name="title"/>: the select item, which chooses the folder the list shows, or the add item of the files selected.</summary>
		internal static void ChooseFolder(string title) =>
			new Android.App.Instrumentation().RunOnMainSync(() => Tap(Item(Android.Views.ActionMode.Current.Menu, title)));

		/// <summary>Chooses the Dropbox folder in the list the export opened, and waits for the one upload there.</summary>
		internal static string UploadTo(string account, string folder, string pattern)
		{
			Directory.CreateDirectory(Path.Combine(account, folder));
			Screen<DropBoxListViewModel>();
			ProjectScreensTests.TapRow(Android.App.Activity.CurrentActivity.Window.DecorView, folder);
			ChooseFolder(ALRINOR.Zeno.AppCore.Strings.DropBoxFolderChooseText);
			string[] uploaded = null;
			AppProcess.WaitFor(() => (uploaded = Directory.GetFiles(Path.Combine(account, folder), pattern)).Length == 1);
			return uploaded[0];
		}

		static string Text(string zip)
		{
			using (var archive = System.IO.Compression.ZipFile.OpenRead(zip))
			using (var reader = new StreamReader(archive.Entries.Single(e => e.Name.EndsWith(".txt")).Open()))
				return reader.ReadToEnd();
		}

		[Fact]
		public void AsciiExportFromTheLayerListsShareMenuAndFromProjectManagementIsUploadedToTheChosenDropboxFolder() => AppProcess.Run(typeof(CloudJobTests), nameof(UploadAsciiBody));

		public static void UploadAsciiBody()
		{
			var app = OpenProject();
			string account = AddAccount(out string token);
			((DropBoxSettings)app.SystemSettings.Get(DropBoxSettings.Name)).Token = token;
			ALRINOR.Zeno.CloudStorage.DropBox.DropBoxStorageClient.Instance.Token = token;
			ImportWells();

			// the layer list: select the layer, then share → Dropbox → ASCII
			MvxExtensions.ShowViewModel<TocViewModel>(null);
			var toc = Screen<TocViewModel>();
			toc.IsInEditMode = true;
			toc.Poke(toc.Entries.Cast<NodeViewModel>().Single(n => n.Name == "Wells"));
			new Android.App.Instrumentation().WaitForIdleSync();
			var share = Item(Android.Views.ActionMode.Current.Menu, ALRINOR.Zeno.ZenoMobile.Strings.ActionMenuHintExport).SubMenu;
			Tap(Item(Item(share, ALRINOR.Zeno.AppCore.Strings.TransferDropBox).SubMenu, "ASCII"));
			Assert.Contains("Town", Text(UploadTo(account, "Layers", "Wells*.txt.zip")));

			// project management: select the project, then Dropbox → ASCII
			MvxExtensions.ShowViewModel<ProjectManagementViewModel>(null);
			var projects = Screen<ProjectManagementViewModel>();
			projects.ItemLongClick.Execute(projects.Projects.Single(p => p.Project == app.Project));
			projects.ArchiveControls.Single(m => m.Title == ALRINOR.Zeno.AppCore.Strings.TransferDropBox).SubMenus.Single(m => m.Title == "ASCII").Command.Execute(null);
			Assert.Contains("Farm", Text(UploadTo(account, "Projects", "*.txt.zip")));
		}
	}
}
