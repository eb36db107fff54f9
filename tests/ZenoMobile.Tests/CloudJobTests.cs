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
	/// <summary>The Dropbox jobs (M1–M3) inside the started app, against the local Dropbox service.</summary>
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
		public void AccountLinkedThroughTheSignInPageIsListedAndItsRemovalClearsTheToken() => AppProcess.Run(typeof(CloudJobTests), nameof(LinkAccountBody));

		public static void LinkAccountBody()
		{
			var app = OpenProject();
			AddAccount(out string token);
			var settings = (DropBoxSettings)app.SystemSettings.Get(DropBoxSettings.Name);
			var accounts = new AccountInfoViewModel();
			accounts.Init(new MvxBundle());
			accounts.AddAccountCommand.Execute(null);
			var signIn = Screen<OauthWebbrowserViewModel>();
			Assert.StartsWith("https://www.dropbox.com/oauth2/authorize", signIn.Url);
			// the web view follows the service's redirect after the user allowed access
			signIn.Url = "http://localhost/#access_token=" + token + "&token_type=bearer&uid=42";
			new Android.App.Instrumentation().WaitForIdleSync();
			Assert.Equal(token, settings.Token);
			Assert.Equal("Field Crew", settings.AccountName);

			accounts.Refresh();
			var account = Assert.Single(accounts.AccountItems);
			// the list asks the service for the account in the background
			Assert.True(SpinWait.SpinUntil(() => account.Description.EndsWith(ALRINOR.Zeno.ZenoMobile.Strings.CloudStorageAccountConnected), 10000));
			Assert.Equal("Field Crew", account.Title);
			account.LongClickCommand.Execute(null);
			accounts.DeleteSelectedItems.Execute(null);
			Assert.Empty(accounts.AccountItems);
			Assert.True(string.IsNullOrEmpty(settings.Token));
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
			var imported = new CountdownEvent(2);
			var subscription = MvvmCross.Platform.Mvx.Resolve<MvvmCross.Plugins.Messenger.IMvxMessenger>().Subscribe<ALRINOR.Zeno.SurveyEngines.TRFSETDatImportedMessage>(_ => { if (!imported.IsSet) imported.Signal(); });
			recent.AddDataSources[ALRINOR.Zeno.AppCore.Strings.TransferDropBox].Execute(null);
			var dropbox = Screen<DropBoxListViewModel>();
			DataListViewModelBase.DataItem Item(string name)
			{
				DataListViewModelBase.DataItem item = null;
				Assert.True(SpinWait.SpinUntil(() => (item = dropbox.Items.ToList().FirstOrDefault(i => i.Name.StartsWith(name))) != null, 10000), name);
				return item;
			}
			dropbox.SelectDataSource.Execute(Item("Survey"));
			dropbox.SelectDataSource.Execute(Item("Site"));
			Assert.True(imported.Wait(30000));

			string downloads = Path.Combine(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads).AbsolutePath, "Dropbox");
			string copy = Assert.Single(Directory.GetFiles(downloads, "Site.dat", SearchOption.AllDirectories));
			Assert.Matches(@"^\d{8}_\d{6}$", Path.GetFileName(Path.GetDirectoryName(copy)));
			Assert.NotNull(new ALRINOR.Zeno.SpatialReferences.SpatialReferenceFactoryClass().GetSpatialReferenceSet("").GetSpatialReferenceByName("Site ED50"));
		}
	
		[Fact]
		public void LayerExportedAsKmlAndShapefilesToADropboxFolderIsUploadedThere() => AppProcess.Run(typeof(CloudJobTests), nameof(UploadExportBody));

		public static void UploadExportBody()
		{
			var app = OpenProject();
			string folder = AddAccount(out string token);
			Directory.CreateDirectory(Path.Combine(folder, "Exports"));
			((DropBoxSettings)app.SystemSettings.Get(DropBoxSettings.Name)).Token = token;
			ALRINOR.Zeno.CloudStorage.DropBox.DropBoxStorageClient.Instance.Token = token;
			ImportWells();

			// the layer list's share menu: KML, then zipped shapefiles, to a Dropbox folder
			var wells = Enumerable.Range(0, app.Map.NumLayers).Select(i => app.Map.GetLayer(i)).Where(l => l.Name == "Wells").ToList();
			string Upload(Type controller, string pattern)
			{
				var bundle = new MvxBundle();
				bundle.Data.Add("IFolderSelectionController", controller.ToString());
				if (controller == typeof(LayerFileCloudStorageExportController))
				{
					bundle.Data.Add("ProjectPath", app.Project.GetPath(ProjectPathType.Root));
					bundle.Data.Add("ArchiveExtension", "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".shp");
					LayerFileExportController.AddToBundle(bundle, wells);
				}
				else
					LayerExportControllerBase.BundleParameters.AddToBundle(bundle, wells);
				ALRINOR.Zeno.AppCore.AppUtilities.AuthenticateDropBox<DropBoxListViewModel>(null, bundle);
				var dropbox = Screen<DropBoxListViewModel>();
				DataListViewModelBase.DataItem exports = null;
				Assert.True(SpinWait.SpinUntil(() => (exports = dropbox.Items.ToList().FirstOrDefault(i => i.Name == "Exports")) != null, 10000));
				dropbox.SelectDataSource.Execute(exports);
				dropbox.FolderSelectedCommand.Execute(null);
				string[] uploaded = null;
				Assert.True(SpinWait.SpinUntil(() => (uploaded = Directory.GetFiles(Path.Combine(folder, "Exports"), pattern)).Length == 1, 30000), pattern);
				return uploaded[0];
			}

			using (var archive = System.IO.Compression.ZipFile.OpenRead(Upload(typeof(KmlExportControllerCloudStorage), "Wells*.kml.zip")))
				Assert.Contains(archive.Entries, e => e.Name == "Wells.kml");
			using (var archive = System.IO.Compression.ZipFile.OpenRead(Upload(typeof(LayerFileCloudStorageExportController), "Wells*.shp.zip")))
				Assert.Contains(archive.Entries, e => e.Name.EndsWith(".shp"));
			// the archive staged in the project is removed once uploaded
			Assert.True(SpinWait.SpinUntil(() => Directory.GetFiles(Path.Combine(app.Project.GetPath(ProjectPathType.Root), "Archive")).Length == 0, 10000));
		}
	
		/// <summary>Chooses the item of the menu as a tap on it does (the menu holds no views to tap here).</summary>
		static void Tap(Android.Views.IMenuItem item) =>
			((Android.Views.IMenuItemOnMenuItemClickListener)item.GetType().GetField("Listener", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(item)).OnMenuItemClick(item);

		static Android.Views.IMenuItem Item(Android.Views.IMenu menu, string title) =>
			Enumerable.Range(0, menu.Size()).Select(menu.GetItem).Single(i => i.TitleFormatted.ToString() == title);

		/// <summary>Chooses the Dropbox folder in the list the export opened, and waits for the one upload there.</summary>
		static string UploadTo(string account, string folder, string pattern)
		{
			Directory.CreateDirectory(Path.Combine(account, folder));
			var dropbox = Screen<DropBoxListViewModel>();
			DataListViewModelBase.DataItem item = null;
			AppProcess.WaitFor(() => (item = dropbox.Items.ToList().FirstOrDefault(i => i.Name == folder)) != null);
			dropbox.SelectDataSource.Execute(item);
			dropbox.FolderSelectedCommand.Execute(null);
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
