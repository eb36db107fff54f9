using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Android.App;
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
			// with its defaults and a description
			var list = Load<ProjectManagementViewModel>();
			list.AddProjectCommand.Execute(null);
			var sources = Dialog<ProjectManagementSelectSourceViewModel>();
			sources.OpenDataSource.Execute(sources.Items.Single(item => item.Name == Strings.ProjectNew));
			var add = Opened<ProjectAddViewModel>();
			add.ProjectName = "Plain";
			add.ProjectDescription = "by the river";
			add.AcceptCommand.Execute(null);
			IProject plain = Projects.Projects.Single(p => p.Name == "Plain");
			Assert.Matches(@"^P_\d{8}_\d{6}$", Path.GetFileName(Path.TrimEndingDirectorySeparator(plain.GetPath(ProjectPathType.Root))));
			Assert.NotNull(cast<IOpenStreetMapLayer>.obj(plain.Layers.Single()));
			// the name is taken on the storage the screen offers first
			add = Load<ProjectAddViewModel>();
			add.ProjectName = "Plain";
			add.AcceptCommand.Execute(null);
			Assert.Equal(Strings.ProjectAddValidationProjectNameUsed, add.ProjectNameValidationMessage);
			Assert.Single(Projects.Projects, p => p.Name == "Plain");

			IProject basis = Projects.Projects.First(p => p.Name != "Plain");
			App.Project = basis;
			AddTrees(basis);
			// the folder carries the second it was made in
			Thread.Sleep(1100);
			add = Load<ProjectAddViewModel>(new Dictionary<string, string> { { ProjectAddEditViewModelBase.BundlePrameters.AutoActivate, "" } });
			add.ProjectName = "Copy";
			add.SelectedBasedOnProject = add.BasedOnProjects.Single(item => item.Project == basis);
			add.AcceptCommand.Execute(null);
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
			var list = Load<ProjectManagementViewModel>(new Dictionary<string, string> { { ProjectManagementViewModel.PARAM_MANAGE_PROJECTS, "True" } });
			list.ItemClick.Execute(list.Projects.Single(item => item.Project.Name == "Plain"));
			Assert.Equal("by the river", Opened<ProjectEditViewModel>().ProjectDescription);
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

			var list = Load<ProjectManagementViewModel>();
			list.OpenProjectCommand.Execute(list.Projects.Single(item => item.Project == second));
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

			var list = Load<ProjectManagementViewModel>(new Dictionary<string, string> { { ProjectManagementViewModel.PARAM_MANAGE_PROJECTS, "True" } });
			list.ItemClick.Execute(list.Projects.Single(item => item.Project == active));
			ProjectEditViewModel edit = Opened<ProjectEditViewModel>();
			Assert.False(edit.IsStorageEditable);
			list.ItemClick.Execute(list.Projects.Single(item => item.Project == other));
			edit = Opened(edit);
			Assert.True(edit.IsStorageEditable);
			edit.ProjectName = "Moved";
			edit.ProjectDescription = "on the card";
			edit.SelectedMemoryLocation = edit.MemoryLocations.Single(location => location.StorageType == StorageType.ExternSD);
			edit.AcceptCommand.Execute(null);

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

			var edit = Load<ProjectEditViewModel>(new Dictionary<string, string> { { ProjectEditViewModel.BundlePrameters.ProjectName, project.Name },
				{ ProjectEditViewModel.BundlePrameters.StorageSystem, project.StorageLocation.ToString() }, { ProjectEditViewModel.BundlePrameters.StorageEditable, "False" } });
			edit.SelectCoordinateSystem.Execute(null);
			var choice = LayerJobTests.Screen<SpatialReferenceViewModel>();
			CoordinateSystemJobTests.Ok(CoordinateSystemJobTests.ChooseFromCatalogue(choice, "UTM", "WGS 84 North", utm32));
			WaitFor(() => edit.CoordinateSystemName == utm32);
			edit.AcceptCommand.Execute(null);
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
			var list = Load<ProjectManagementViewModel>();
			list.AddProjectCommand.Execute(null);
			var sources = Dialog<ProjectManagementSelectSourceViewModel>();
			sources.OpenDataSource.Execute(sources.Items.Single(item => item.Name == Strings.DownloadFolder));
			var archives = Opened<DataListViewModel>();
			WaitFor(() => archives.Items.Count(item => !item.IsDirectory && !item.IsLoading) == 2);
			var zips = archives.Items.Where(item => !item.IsDirectory).ToList();
			archives.SelectItems.Execute(zips[0]);
			archives.SelectDataSource.Execute(zips[1]);
			archives.AddData.Execute(null);

			WaitFor(() => Projects.SearchProject(basis.Name + "2", StorageType.Internal) != null);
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
			WaitFor(() => zips.All(File.Exists) && Projects.Projects.All(p => p.StorageLocation != StorageType.Temporary) && first.IsOpen());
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
		}
	}
}
