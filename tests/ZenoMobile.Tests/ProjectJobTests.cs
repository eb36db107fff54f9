using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Views;
using Android.Widget;
using ALRINOR.SystemUtilities;
using ALRINOR.Zeno;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.CloudStorage;
using ALRINOR.Zeno.CloudStorage.DropBox;
using ALRINOR.Zeno.DataSources;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.Map;
using ALRINOR.Zeno.SpatialReferences;
using ALRINOR.Zeno.SurveyEngines;
using ALRINOR.Zeno.ZenoMobile;
using Dropbox.Api;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.FullFragging.Fragments;
using MvvmCross.Droid.FullFragging.Views;
using MvvmCross.Platform;
using Xunit;
using static ZenoMobile.Tests.AppProcess;
using File = System.IO.File;
using Resource = ALRINOR.Zeno.ZenoMobile.Resource;
using Strings = ALRINOR.Zeno.ZenoMobile.Strings;

namespace ZenoMobile.Tests
{
	public class ProjectJobTests
	{
		// the view model as the presenter loads it: IoC construction, Init from the bundle, Start
		static T Load<T>(Dictionary<string, string> bundle = null) where T : IMvxViewModel =>
			(T)Mvx.Resolve<IMvxViewModelLoader>().LoadViewModel(new MvxViewModelRequest(typeof(T), new MvxBundle(bundle), null, MvxRequestedBy.Unknown), null);

		static IZenoMobileApplication App => (IZenoMobileApplication)ZenoApp.GetInstance();
		static IProjectManagement Projects => (IProjectManagement)ZenoApp.GetInstance();

		// the view model of the screen the app opens next (its view's own layout need not load)
		static T Opened<T>(T previous = null) where T : class
		{
			WaitFor(() => (Activity.CurrentActivity as MvxActivity)?.DataContext is T shown && shown != previous);
			return (T)((MvxActivity)Activity.CurrentActivity).DataContext;
		}

		// the dialog the app shows over the top screen
		static T Dialog<T>(T previous = null) where T : class
		{
			System.Func<T> shown = () => Activity.CurrentActivity.FragmentManager.Fragments.Select(f => (f as MvxDialogFragment)?.ViewModel).OfType<T>().LastOrDefault();
			WaitFor(() => shown() != null && shown() != previous);
			return shown();
		}

		static readonly Instrumentation main = new Instrumentation();

		static string Ok => ALRINOR.Zeno.AppCore.Strings.Ok;

		// the drawer's entry at the position, as a tap on it
		static void Drawer(int position) => main.RunOnMainSync(() => Activity.RunningActivities.OfType<MapActivity>().Single().FindViewById<Android.Widget.ListView>(Resource.Id.drawerMenu).PerformItemClick(null, position, position));

		// the texts typed into the fields of the screen, in their order
		static void Type(View view, params string[] texts)
		{
			for (int i = 0; i < texts.Length; i++)
				SensorJobTests.Type(view, texts[i], i);
		}

		// the text view showing the text, tapped
		static void Tap(View view, string text) => main.RunOnMainSync(() => AttributeScreensTests.All<TextView>(view).Single(t => t.Text == text).PerformClick());

		// the list's add item, then the source chosen in its dialog
		static void AddProjectFrom(string source)
		{
			ProjectScreensTests.Show<ProjectManagementViewModel>();
			var list = ProjectScreensTests.Top<ProjectManagementView>();
			main.RunOnMainSync(() => list.MenuItemClickCommand(null));
			ProjectScreensTests.TapRow(ProjectScreensTests.Shown<ProjectManagementSelectSourceViewModel>().Dialog.Window.DecorView, source);
		}

		static View Choices => ProjectScreensTests.Shown<SelectionListDialogViewModel>().Dialog.Window.DecorView;

		static IFeatureWorkspace Workspace(IProject project) =>
			(IFeatureWorkspace)((IWorkspaceFactory)new ShapefileWorkspaceFactoryClass()).OpenWorkspace(project.GetPath(ProjectPathType.Root), null);

		// a point layer "Trees" with an auto number and two trees, added to the open project through the map
		static IFeatureClass AddTrees(IProject project)
		{
			IGeometryDefinition geoDef = new GeometryDefinitionClass();
			geoDef.GeometryType = alrinorGeometryType.alrinorGeometryPoint;
			geoDef.SpatialReference = project.SpatialReference;
			IFields fields = new FieldsClass();
			IField number = (IField)new AutoNumberFieldClass();
			number.Name = "No";
			fields.AddField(number);
			IFeatureClass trees = Workspace(project).CreateFeatureClass("Trees", geoDef, fields);
			foreach (double x in new[] { 8.5, 8.6 })
			{
				var pt = new PointClass();
				pt.SetCoordinates(alrinorPointType.alrinorPointTypeGeographic, x, 47.0);
				IFeatureObject tree = trees.CreateFeature();
				tree.Shape = pt;
				tree.Save();
			}
			var layer = (ILayer)new ShapefileLayerClass();
			((IFeatureLayer)layer).FeatureClass = trees;
			layer.Name = "Trees";
			App.Map.AddLayer(layer);
			return trees;
		}

		[Fact]
		public void NewProjectMadeWithTheDefaultsIsListedWithItsDescriptionAfterARestartAndACopyGetsTheEmptyLayersOfItsBase()
		{
			string data = Directory.CreateTempSubdirectory().FullName;
			AppProcess.Run(typeof(ProjectJobTests), nameof(CreateProjects), data);
			AppProcess.Run(typeof(ProjectJobTests), nameof(ListCreatedProject), data);
			Directory.Delete(data, true);
		}

		public static void CreateProjects()
		{
			// on a fresh install, no project opened yet: the list's add item, "new", the add screen
			// with its defaults, a name and a description typed in
			AddProjectFrom(Strings.ProjectNew);
			var screen = ProjectScreensTests.Top<ProjectAddView>();
			View add = screen.Window.DecorView;
			Type(add, "Plain", "by the river");
			SensorJobTests.Press(add, Ok);
			IProject plain = Projects.Projects.Single(p => p.Name == "Plain");
			Assert.Matches(@"^P_\d{8}_\d{6}$", Path.GetFileName(Path.TrimEndingDirectorySeparator(plain.GetPath(ProjectPathType.Root))));
			Assert.NotNull(cast<IOpenStreetMapLayer>.obj(plain.Layers.Single()));

			IProject basis = Projects.Projects.First(p => p.Name != "Plain");
			App.Project = basis;
			AddTrees(basis);
			// the folder carries the second it was made in
			Thread.Sleep(1100);
			// the drawer's new project: the name is taken on the storage the screen offers first, which
			// the screen says, staying open
			Drawer(3);
			add = ProjectScreensTests.Top(screen).Window.DecorView;
			Type(add, "Plain");
			SensorJobTests.Press(add, Ok);
			TextView taken = AttributeScreensTests.All<TextView>(add).Single(t => t.Text == Strings.ProjectAddValidationProjectNameUsed);
			Assert.Equal(ViewStates.Visible, taken.Visibility);
			Assert.Single(Projects.Projects, p => p.Name == "Plain");
			// another name, based on the open project chosen in its list: made and opened
			Type(add, "Copy");
			Assert.Equal(ViewStates.Gone, taken.Visibility);
			Tap(add, Strings.EmptyEntry);
			ProjectScreensTests.TapRow(Choices, basis.Name);
			SensorJobTests.Press(add, Ok);
			IProject copy = App.Project;
			Assert.Equal("Copy", copy.Name);
			IFeatureClass trees = Workspace(copy).OpenFeatureClass("Trees");
			Assert.Equal(0, trees.GetNumberOfFeatures(null));
			Assert.Equal(alrinorGeometryType.alrinorGeometryPoint, trees.ShapeType);
			IFeatureObject first = trees.CreateFeature();
			first.Shape = new PointClass();
			first.Save();
			Assert.Equal(1, first.GetValue(0));
		}

		// the second start on the same data: the list holds the project, its edit screen the description
		public static void ListCreatedProject()
		{
			Drawer(6);
			ProjectScreensTests.TapRow(ProjectScreensTests.Top<ProjectManagementView>().Window.DecorView, "Plain");
			Assert.Contains("by the river", AttributeScreensTests.All<EditText>(ProjectScreensTests.Top<ProjectEditView>().Window.DecorView).Select(field => field.Text));
		}

		[Fact]
		public void OpeningAProjectClosesTheOldAtItsMapPositionAndPinsTheNewOnTop() => AppProcess.Run(typeof(ProjectJobTests), nameof(OpenProjects));

		public static void OpenProjects()
		{
			IProject first = Projects.Projects.First();
			App.Project = first;
			IProject second = Projects.CreateProject("Second", StorageType.Internal, first.SpatialReference, null);
			var centre = new PointClass();
			centre.SetCoordinates(alrinorPointType.alrinorPointTypeGeographic, 8.5, 47.0);
			((IMapView)App.Map).SetPositionEx(centre, 5000, 0);

			// the drawer's open project: the project chosen in its list, then OK
			Drawer(4);
			View select = ProjectScreensTests.Shown<ProjectSelectViewModel>().Dialog.Window.DecorView;
			ProjectScreensTests.TapRow(select, "Second");
			SensorJobTests.Press(select, Ok);
			WaitFor(() => App.Project == second);

			Assert.False(first.IsOpen());
			Assert.True(second.IsOpen());
			Assert.Equal(1, App.Map.NumLayers);
			((Project)first).GetInitialMapCenter(out IPoint saved, out double scale, out _);
			Assert.Equal(5000, scale, 6);
			Assert.Equal(8.5, saved.X, 6);
			var settings = (ApplicationSettings)App.SystemSettings.Get(ApplicationSettings.Name);
			Assert.Equal("Second", settings.LastUsedProject);
			// reopened, the list pins the last used project above a newer one
			Thread.Sleep(1100);
			Projects.CreateProject("Third", StorageType.Internal, first.SpatialReference, null);
			Assert.Same(second, Load<ProjectManagementViewModel>().Projects.First().Project);
		}

		[Fact]
		public void EditedProjectKeepsItsNameAndMovesToTheCardUnlessItIsOpen() => AppProcess.Run(typeof(ProjectJobTests), nameof(EditProjects));

		public static void EditProjects()
		{
			IProject active = Projects.Projects.First();
			App.Project = active;
			IProject other = Projects.CreateProject("Other", StorageType.Internal, active.SpatialReference, null);
			string folder = other.GetPath(ProjectPathType.Root);
			Directory.CreateDirectory(Path.Combine(Android.Content.DataRoot.Path, "extSdCard"));

			// the project list's row button: the open project's storage is fixed, another's may change
			ProjectScreensTests.Show<ProjectManagementViewModel>();
			View list = ProjectScreensTests.Top<ProjectManagementView>().Window.DecorView;
			System.Func<string, View> edit = name =>
			{
				View row = ProjectScreensTests.Row(list, name);
				main.RunOnMainSync(() => AttributeScreensTests.Find<ImageButton>(row).PerformClick());
				return ProjectScreensTests.Top<ProjectEditView>().Window.DecorView;
			};
			System.Func<View, TextView> storage = form => AttributeScreensTests.All<TextView>(form).Single(t => t.Text == StorageType.Internal.ToUiString());
			View form = edit(active.Name);
			Assert.False(storage(form).Enabled);
			SensorJobTests.Press(form, ALRINOR.Zeno.AppCore.Strings.Cancel);
			form = edit("Other");
			Assert.True(storage(form).Enabled);
			Type(form, "Moved", "on the card");
			main.RunOnMainSync(() => storage(form).PerformClick());
			ProjectScreensTests.TapRow(Choices, StorageType.ExternSD.ToUiString());
			SensorJobTests.Press(form, Ok);

			Assert.False(Directory.Exists(folder));
			Assert.Same(other, Projects.SearchProject("Moved", StorageType.ExternSD));
			Assert.StartsWith(Path.Combine(Android.Content.DataRoot.Path, "extSdCard"), other.GetPath(ProjectPathType.Root));
			var stored = new Project(other.GetPath(ProjectPathType.Root), null);
			Assert.Equal("Moved", stored.Name);
			Assert.Equal("on the card", stored.Description);
			Assert.Equal(StorageType.ExternSD, stored.StorageLocation);
		}

		[Fact]
		public void NewCoordinateSystemReprojectsTheFeaturesAndReopensTheProject() => AppProcess.Run(typeof(ProjectJobTests), nameof(ReprojectProject));

		public static void ReprojectProject()
		{
			IProject project = Projects.Projects.First();
			App.Project = project;
			AddTrees(project);
			const string utm32 = "WGS 84 / UTM zone 32N";

			// the drawer's edit project, its coordinate system button
			Drawer(5);
			View edit = ProjectScreensTests.Top<ProjectEditView>().Window.DecorView;
			SensorJobTests.Press(edit, "Coordinate system");
			var choice = LayerJobTests.Screen<SpatialReferenceViewModel>();
			CoordinateSystemJobTests.Ok(CoordinateSystemJobTests.ChooseFromCatalogue(choice, "UTM", "WGS 84 North", utm32));
			WaitFor(() => AttributeScreensTests.All<TextView>(edit).Any(t => t.Text == utm32));
			SensorJobTests.Press(edit, Ok);
			Dialog<ConfirmationDialogViewModel>().Apply.Execute(null);

			// the edit screen reports the projection once the project has taken the system and reopened
			WaitFor(() => Android.Widget.Toast.Shown.Contains(Strings.LayersProjected));
			Assert.Equal(utm32, project.SpatialReference.Name);
			Assert.Equal(utm32, App.Map.SpatialReference.Name);
			Assert.True(project.IsOpen());
			var stored = new Project(project.GetPath(ProjectPathType.Root), null);
			Assert.Equal(utm32, stored.SpatialReference.Name);
			var tree = (IPoint)Workspace(project).OpenFeatureClass("Trees").Search(null, false).NextFeature().Shape;
			Assert.InRange(tree.X, 400000, 500000);
			Assert.InRange(tree.Y, 5100000, 5300000);
		}

		[Fact]
		public void SelectedProjectIsDeletedOnlyWhenConfirmed() => AppProcess.Run(typeof(ProjectJobTests), nameof(DeleteProjects));

		public static void DeleteProjects()
		{
			IProject gone = Projects.CreateProject("Gone", StorageType.Internal, Projects.Projects.First().SpatialReference, null);
			string folder = gone.GetPath(ProjectPathType.Root);
			var list = Load<ProjectManagementViewModel>();
			var other = Load<ProjectManagementViewModel>();
			list.ItemLongClick.Execute(list.Projects.Single(item => item.Project == gone));
			Assert.True(list.IsEditModeEnabled);

			list.DeleteSelectedItems.Execute(null);
			var confirm = Dialog<ConfirmationDialogViewModel>();
			confirm.Cancel.Execute(null);
			Assert.True(Directory.Exists(folder));
			Assert.Contains(list.Projects, item => item.Project == gone);

			list.DeleteSelectedItems.Execute(null);
			Dialog(confirm).Apply.Execute(null);
			Assert.False(Directory.Exists(folder));
			Assert.Null(Projects.SearchProject("Gone", StorageType.Internal));
			Assert.DoesNotContain(list.Projects, item => item.Project == gone);
			Assert.False(list.IsEditModeEnabled);
			// the other open list hears of it
			WaitFor(() => other.Projects.All(item => item.Project != gone));
		}

		[Fact]
		public void ArchivesSelectedTogetherAreAllImportedWithFreeNamesAndHandTheirGridsToTheCoordinateSystems() => AppProcess.Run(typeof(ProjectJobTests), nameof(ImportArchives));

		public static void ImportArchives()
		{
			// two archives of the default project in the download folder, as an export writes them, one with a geoid and a grid beside it
			IProject basis = Projects.Projects.First();
			string root = Android.Content.DataRoot.Path, gem = Path.Combine(root, "test.gem"), csc = Path.Combine(root, "test.csc");
			string downloads = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads).AbsolutePath;
			Directory.CreateDirectory(downloads);
			File.WriteAllText(gem, "geoid");
			File.WriteAllText(csc, "grid");
			foreach (string name in new[] { "site", "yard" })
			{
				string zip = Path.Combine(downloads, name + ".zip");
				var header = new ProjectArchive { Name = basis.Name, FileName = zip, CreationDate = basis.CreationDate, ModificationDate = basis.ModificationDate };
				var folders = new List<CompressionEngine.CompressionDirectory> { new CompressionEngine.CompressionDirectory(basis.Name, Directory.GetFiles(basis.GetPath(ProjectPathType.Root))) };
				if (name == "site")
					folders.Add(new CompressionEngine.CompressionDirectory(basis.Name + "/CrdSys/", new[] { gem, csc }));
				new CompressionEngine().CompressFiles(folders, zip, null, header);
			}

			// the list's add item, the download folder; both archives selected, then added
			// the list's add item, the download folder: each archive's row shows its project and date once
			// its header is read; both selected, then added
			// the projects are read once each import has saved them
			var created = new CountdownEvent(2);
			((IProjectManagementEvents)Projects).OnProjectCreated += project => created.Signal();
			AddProjectFrom(Strings.DownloadFolder);
			var rows = AttributeScreensTests.Find<MvvmCross.Binding.Droid.Views.MvxListView>(ProjectScreensTests.Top<ProjectArchiveDataListView>().Window.DecorView);
			int[] dated = null;
			WaitOnMain(() => (dated = Enumerable.Range(0, rows.ChildCount).Where(i => AttributeScreensTests.All<TextView>(rows.GetChildAt(i)).Select(t => t.Text).SequenceEqual(new[] { basis.Name, basis.CreationDate.ToString("g") })).ToArray()).Length == 2);
			main.RunOnMainSync(() => rows.PerformItemLongClick(rows.GetChildAt(dated[0]), dated[0], dated[0]));
			main.RunOnMainSync(() => rows.PerformItemClick(rows.GetChildAt(dated[1]), dated[1], dated[1]));
			CloudJobTests.ChooseFolder(ALRINOR.Zeno.AppCore.Strings.AddData);

			Assert.True(created.Wait(30000));
			foreach (string name in new[] { basis.Name + "1", basis.Name + "2" })
				Assert.NotNull(cast<IOpenStreetMapLayer>.obj(Projects.SearchProject(name, StorageType.Internal).Layers.Single()));
			Assert.Equal("geoid", File.ReadAllText(ALRINOR.Zeno.Utilities.CoordUtil.GetGeoidModelPath() + "test.gem"));
			Assert.Equal("grid", File.ReadAllText(ALRINOR.Zeno.Utilities.CoordUtil.GetGridBasedTransformationModelPath() + "test.csc"));
			Assert.All(Projects.Projects, project => Assert.False(Directory.Exists(project.GetPath(ProjectPathType.Root) + "CrdSys")));
		}

		[Fact]
		public void SelectedProjectsAreExportedAsOneArchiveEachToAFolderOrDropbox() => AppProcess.Run(typeof(ProjectJobTests), nameof(ExportProjects));

		public static void ExportProjects()
		{
			IProject first = Projects.Projects.First();
			App.Project = first;
			AddTrees(first);
			IProject second = Projects.CreateProject("Second", StorageType.Internal, first.SpatialReference, null);
			string root = Android.Content.DataRoot.Path, folder = Path.Combine(root, "Download");
			Directory.CreateDirectory(folder);

			var list = Load<ProjectManagementViewModel>();
			list.ItemLongClick.Execute(list.Projects.Single(item => item.Project == first));
			list.ItemClick.Execute(list.Projects.Single(item => item.Project == second));
			list.ExportToFolder(folder);
			Opened<DataListViewModel>();
			CloudJobTests.ChooseFolder(ALRINOR.Zeno.AppCore.Strings.FolderChooseText);
			string[] zips = { Path.Combine(folder, first.Name + ".zip"), Path.Combine(folder, "Second.zip") };
			// a temporary project being taken off the list may have no storage left to read: not yet
			bool noTemporary() { try { return Projects.Projects.All(p => p.StorageLocation != StorageType.Temporary); } catch (System.NullReferenceException) { return false; } }
			WaitFor(() => zips.All(File.Exists) && noTemporary() && first.IsOpen());
			Assert.Equal(2, Directory.GetFiles(folder).Length);
			var header = Projects.ReadArchive(zips[0]);
			Assert.Equal(first.Name, header.Name);
			// the import checks the free space against the size of the project's files
			Assert.True(header.OriginalSize > 0);
			string unpacked = Path.Combine(root, "unpacked");
			new CompressionEngine().DecompressToDirectory(zips[0], unpacked);
			var factory = (IWorkspaceFactory)new ShapefileWorkspaceFactoryClass();
			Assert.Equal(2, ((IFeatureWorkspace)factory.OpenWorkspace(Path.Combine(unpacked, first.Name), null)).OpenFeatureClass("Trees").GetNumberOfFeatures(null));

			// the second, from the menu's Dropbox entry into the folder chosen in the Dropbox list
			string token = System.Guid.NewGuid().ToString("N");
			LocalDropbox.AddAccount(token, "dbid-" + token, "Field Crew");
			((DropBoxSettings)App.SystemSettings.Get(DropBoxSettings.Name)).Token = token;
			DropBoxStorageClient.Instance.Token = token;
			list.ItemLongClick.Execute(list.Projects.Single(item => item.Project == second));
			list.ArchiveControls.Single(m => m.Title == ALRINOR.Zeno.AppCore.Strings.TransferDropBox).SubMenus.Single(m => m.Title == Strings.ExportToZenoProject).Command.Execute(null);
			Assert.EndsWith("Second.zip", CloudJobTests.UploadTo(Path.Combine(LocalDropbox.DataFolder, "dbid-" + token), "projects", "*.zip"));

			// three to another folder, cancelled in the progress dialog as the first archive is written: the export
			// ends as cancelled with that one archive, and no archive deleted by the cancel is reported as written
			IProject third = Projects.CreateProject("Third", StorageType.Internal, first.SpatialReference, null);
			string again = Path.Combine(root, "Again");
			Directory.CreateDirectory(again);
			int pressed = 0;
			foreach (IProject project in new[] { first, second, third })
				project.OnArchived += (archived, zip) =>
				{
					if (Interlocked.Exchange(ref pressed, 1) == 0)
					{
						var progress = Dialog<ProgressIndicatorDialogViewModel>();
						main.RunOnMainSync(() => progress.AcceptCancelMenubarViewModel.Cancel.Execute(null));
					}
				};
			WaitOnMain(() => noTemporary() && list.Projects.Any(item => item.Project == third));
			main.RunOnMainSync(() =>
			{
				list.ItemLongClick.Execute(list.Projects.Single(item => item.Project == first));
				list.ItemClick.Execute(list.Projects.Single(item => item.Project == second));
				list.ItemClick.Execute(list.Projects.Single(item => item.Project == third));
			});
			list.ExportToFolder(again);
			var export = (IFolderSelectionControllerEvents)Opened<DataListViewModel>().FolderSelectionController;
			var ended = new ManualResetEventSlim();
			bool canceled = false;
			string finished = null;
			export.OnFolderSelectedCanceled += () => { canceled = true; ended.Set(); };
			export.OnFolderSelectedFinished += path => { finished = path; ended.Set(); };
			CloudJobTests.ChooseFolder(ALRINOR.Zeno.AppCore.Strings.FolderChooseText);
			Assert.True(ended.Wait(30000));
			Assert.True(canceled);
			Assert.Null(finished);
			Assert.Single(Directory.GetFiles(again));
		}

		[Fact]
		public void FolderWithASubfolderIsArchivedAndUnpackedWhole() => AppProcess.Run(typeof(ProjectJobTests), nameof(ArchiveFolder));

		public static void ArchiveFolder()
		{
			// a folder given whole, as the folder-based entry lists it: a file and a subfolder with a photo
			string root = Android.Content.DataRoot.Path, folder = Path.Combine(root, "survey");
			Directory.CreateDirectory(Path.Combine(folder, "photos"));
			File.WriteAllText(Path.Combine(folder, "notes.txt"), "north gate");
			File.WriteAllText(Path.Combine(folder, "photos", "tree.jpg"), "oak");
			string zip = Path.Combine(root, "survey.zip"), unpacked = Path.Combine(root, "survey-unpacked");
			new CompressionEngine().CompressFiles(new[] { new CompressionEngine.CompressionDirectory("survey", folder) }, zip);
			new CompressionEngine().DecompressToDirectory(zip, unpacked);
			Assert.Equal("north gate", File.ReadAllText(Path.Combine(unpacked, "survey", "notes.txt")));
			Assert.Equal("oak", File.ReadAllText(Path.Combine(unpacked, "survey", "photos", "tree.jpg")));
		}

		// a serializable type that is no archive header; it counts how often it is built
		[System.Serializable]
		public class CountedHeader
		{
			public static int Built;

			[System.Runtime.Serialization.OnDeserialized]
			void Count(System.Runtime.Serialization.StreamingContext context) => Built++;
		}

		[Fact]
		public void ArchiveWhoseHeaderIsOfAnotherTypeIsNotRead() => AppProcess.Run(typeof(ProjectJobTests), nameof(ReadOtherHeader));

		public static void ReadOtherHeader()
		{
			string root = Android.Content.DataRoot.Path, notes = Path.Combine(root, "notes.txt"), zip = Path.Combine(root, "other.zip");
			File.WriteAllText(notes, "north gate");
			new CompressionEngine().CompressFiles(new[] { notes }, zip, new CountedHeader());
			Assert.Null(Projects.ReadArchive(zip));
			Assert.Equal(0, CountedHeader.Built);
		}

		[Fact]
		public void ProjectInfoIsReadFromItsFile() => AppProcess.Run(typeof(ProjectJobTests), nameof(ReadProjectInfo));

		public static void ReadProjectInfo()
		{
			var basis = (Project)Projects.Projects.First();
			Assert.Equal(basis.Name, Project.Info.Load(basis.File).Name);
		}

		[Fact]
		public void ProjectFileWhoseInfoHoldsAnotherTypeIsNotRead() => AppProcess.Run(typeof(ProjectJobTests), nameof(ReadOtherProjectInfo));

		public static void ReadOtherProjectInfo()
		{
			// the app's own project file, saved with no description, is read as the project list reads it
			var basis = (Project)Projects.Projects.First();
			basis.Description = null;
			basis.Save();
			var again = new Project(basis.Path, null);
			Assert.True(again.LoadProjectInfo());
			Assert.Equal(basis.Name, again.Name);
			Assert.Null(again.Description);

			// a project file laid out as Save lays it out, whose info holds a value of another type
			var info = new PropertySet();
			info.Set("Name", "site");
			info.Set("Extra", new CountedHeader());
			string folder = Path.Combine(Android.Content.DataRoot.Path, "site");
			Directory.CreateDirectory(folder);
			using (var fs = File.Create(Path.Combine(folder, "prj.zmsys")))
			{
				var header = new Project.Header();
				header.Save(fs);
				new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(fs, info);
				header.Save(fs);
			}
			Assert.False(new Project(folder, null).LoadProjectInfo());
			Assert.Equal(0, CountedHeader.Built);
		}
	}
}
