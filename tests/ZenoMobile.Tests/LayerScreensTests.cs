using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Widget;
using ALRINOR.SystemUtilities;
using ALRINOR.Zeno.DataSources;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.Map;
using ALRINOR.Zeno.UIControls;
using ALRINOR.Zeno.ZenoMobile;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.FullFragging.Views;
using MvvmCross.Platform;
using Xunit;
using static ZenoMobile.Tests.AppProcess;
using Resource = ALRINOR.Zeno.ZenoMobile.Resource;

namespace ZenoMobile.Tests
{
	public class LayerScreensTests
	{
		static IZenoMobileApplication App => (IZenoMobileApplication)ZenoApp.GetInstance();
		static IProjectManagement Projects => (IProjectManagement)ZenoApp.GetInstance();
		static readonly Instrumentation Main = new Instrumentation();
		static readonly log4net.Appender.MemoryAppender Log = new log4net.Appender.MemoryAppender();

		// the app's log from here on, for NoErrors
		internal static void WatchLog() => ((log4net.Repository.Hierarchy.Hierarchy)log4net.LogManager.GetRepository(Assembly.GetEntryAssembly())).Root.AddAppender(Log);

		// nothing logged an error since the last look (the views log what they catch while opening)
		internal static void NoErrors(string screen)
		{
			Main.WaitForIdleSync();
			var errors = Log.PopAllEvents().Where(e => e.Level >= log4net.Core.Level.Error).Select(e => e.LoggerName + ": " + e.RenderedMessage + " " + e.ExceptionObject);
			Assert.True(!errors.Any(), screen + ": " + string.Join("\n", errors));
		}

		// the screen the presenter opened on top, checked and closed
		static void Screen<TView>(Action<TView> check = null) where TView : Activity
		{
			WaitFor(() => Activity.CurrentActivity is TView);
			var view = (TView)Activity.CurrentActivity;
			NoErrors(typeof(TView).Name);
			check?.Invoke(view);
			Main.RunOnMainSync(() => view.Finish());
			WaitFor(() => !(Activity.CurrentActivity is TView));
		}

		// the view model of the screen opened on top
		static TViewModel Opened<TViewModel>() where TViewModel : class
		{
			WaitFor(() => (Activity.CurrentActivity as MvxActivity)?.DataContext is TViewModel);
			Main.WaitForIdleSync();
			return (TViewModel)((MvxActivity)Activity.CurrentActivity).DataContext;
		}

		// the dialog shown over the top screen, checked and dismissed
		static void Dialog<TView>(Action<Dialog> check = null) where TView : DialogFragment
		{
			Func<TView> shown = () => Activity.CurrentActivity.FragmentManager.Fragments.OfType<TView>().LastOrDefault();
			WaitFor(() => shown() != null);
			NoErrors(typeof(TView).Name);
			TView view = shown();
			Assert.True(view.Dialog.IsShowing);
			check?.Invoke(view.Dialog);
			Main.RunOnMainSync(() => view.Dismiss());
			WaitFor(() => shown() == null);
		}

		static void Show(IMvxViewModel viewModel) => MvxExtensions.ShowDialogViewModel(null, viewModel);

		// a point layer with its symbol added to the open project through the map
		internal static ILayer AddLayer(IProject project, string name)
		{
			IGeometryDefinition geoDef = new GeometryDefinitionClass();
			geoDef.GeometryType = alrinorGeometryType.alrinorGeometryPoint;
			geoDef.SpatialReference = project.SpatialReference;
			var workspace = (IFeatureWorkspace)((IWorkspaceFactory)new ShapefileWorkspaceFactoryClass()).OpenWorkspace(project.GetPath(ProjectPathType.Root), null);
			IFeatureClass trees = workspace.CreateFeatureClass(name, geoDef, new FieldsClass());
			var layer = (ILayer)new ShapefileLayerClass();
			((IFeatureLayer)layer).FeatureClass = trees;
			((IFeatureLayer)layer).Symbol = (ISymbol)new SimplePointSymbolClass();
			layer.Name = name;
			App.Map.AddLayer(layer);
			return layer;
		}

		[Fact]
		public void LayerScreensAndDialogsOpenWithTheViewsTheirCodeFinds() => AppProcess.Run(typeof(LayerScreensTests), nameof(OpenLayerScreens));

		public static void OpenLayerScreens()
		{
			WatchLog();
			// past the licence gate: open the default project as the project list does
			IProject first = Projects.Projects.First();
			App.Project = first;
			ILayer trees = AddLayer(first, "Trees");
			int index = Enumerable.Range(0, App.Map.NumLayers).Single(i => App.Map.GetLayer(i).Name == "Trees");
			NoErrors("start");

			// the layer list from the map, its add-data dialog and the rename dialog
			MvxExtensions.ShowViewModel<TocViewModel>(null);
			var toc = Opened<TocViewModel>();
			toc.AddLayerCommand.Execute(null);
			Dialog<AddDataView>(d => Assert.IsType<RelativeLayout>(d.FindViewById(Resource.Id.mainInnerLayout)));
			toc.Entries.Single(e => ((NodeViewModel)e).Layer.Name == "Trees").IsSelected = true;
			toc.RenameSelectedLayerCommand.Execute(null);
			Dialog<LayerEditView>();
			Screen<TocView>();

			// a feature layer's settings, its symbology and its info
			LayerSettingsFactory.ShowLayerSettingsViewForLayer(trees, index.ToString());
			var settings = Opened<LayerSettingsFeatureViewModel>();
			settings.ShowSetting.Execute(settings.Items.Single(i => i.ID == (int)LayerSettingsBaseViewModel.SettingItemIDs.Symbology));
			Screen<EditSymbologyFeatureLayerView>();
			settings.ShowSetting.Execute(settings.Items.Single(i => i.ID == (int)LayerSettingsBaseViewModel.SettingItemIDs.Info));
			Screen<LayerInfoView>(v => Assert.IsType<MvxListView>(v.FindViewById(Resource.Id.layer_info_listView)));
			Screen<LayerSettingsFeatureView>();

			MvxExtensions.ShowViewModel<FeatureClassCreationViewModel>(null);
			Screen<FeatureClassCreationView>();

			// map services: the list, a new service's dialog, a service's layers
			MvxExtensions.ShowViewModel<WmsManagementViewModel>(null);
			var services = Opened<WmsManagementViewModel>();
			services.AddServiceCommand.Execute(null);
			Dialog<WmsConnectionView>(d => Assert.IsType<RelativeLayout>(d.FindViewById(Resource.Id.DialogCustomFrame)));
			Screen<WmsManagementView>();
			MvxExtensions.ShowViewModel<WmsLayerListViewModel>(null);
			Screen<WmsLayerListView>();
			Show(new WmsServerNameEditViewModel());
			Dialog<WmsServerNameEditView>();

			// the symbol editors' dialogs, the position usage and the feature class pickers
			Show(new ColorPickerDialogViewModel());
			Dialog<ColorPickerDialogView>(d =>
			{
				Assert.IsType<ColorPickerView>(d.FindViewById(Resource.Id.clrPicker));
				Assert.IsType<ColorPickerPanelView>(d.FindViewById(Resource.Id.pnlNewColor));
				Assert.IsType<RelativeLayout>(d.FindViewById(Resource.Id.mainInnerLayout));
			});
			Show(new SymbolSizeEditorViewModel());
			Dialog<SymbolSizeEditorView>(d => Assert.IsType<RelativeLayout>(d.FindViewById(Resource.Id.DialogCustomFrame)));
			Show(new ALRINOR.Zeno.AppCore.StreamingDialogViewModel());
			Dialog<ALRINOR.Zeno.AppCore.StreamingDialogView>();
			Show(new SymbolPickerDialogViewModel());
			Dialog<SymbolPickerDialogView>(d => Assert.IsType<RelativeLayout>(d.FindViewById(Resource.Id.DialogCustomFrame)));
			Show(new PositionUsageTypeDialogViewModel());
			Dialog<PositionUsageTypeDialogView>(d => Assert.IsType<RelativeLayout>(d.FindViewById(Resource.Id.SetPositionUsageDialogViewFrame)));
			Show(Mvx.IocConstruct<FeatureSingleSelectionViewModel>());
			Dialog<FeatureSingleSelectionView>(d => Assert.IsType<RelativeLayout>(d.FindViewById(Resource.Id.mainInnerLayout)));
			Show(Mvx.IocConstruct<FeatureMultiSelectionViewModel>());
			Dialog<FeatureMultiSelectionView>();
			Show(new PointInfoViewModel());
			Dialog<PointInfoView>(d => Assert.IsType<RelativeLayout>(d.FindViewById(Resource.Id.rlyt_extreme_map)));

			// the stakeout tab's navigation screen, as the map adds it
			var tabs = Activity.RunningActivities.OfType<MapActivity>().Single().FindViewById<TabHostControl>(Resource.Id.ContextSpecificView);
			Main.RunOnMainSync(() =>
			{
				tabs.AddTab<NavigationViewModel>(new MvxBundle(new System.Collections.Generic.Dictionary<string, string> { { "EXTRA_TITLE", ALRINOR.Zeno.ZenoMobile.Strings.ContextViewNavigationTitle } }));
				tabs.CurrentTab = tabs.TabWidget.TabCount - 1;
			});
			NoErrors("NavigationView");
			Assert.IsType<CanvasView>(tabs.CurrentView.FindViewById(Resource.Id.navigationView));
			foreach (int id in new[] { Resource.Id.vertDifferenceImage, Resource.Id.heightDifferenceImage, Resource.Id.horDifferenceImage })
				Assert.IsType<ImageView>(tabs.CurrentView.FindViewById(id));

			// layers of another project, listed through the screen's own row templates
			IProject second = Projects.CreateProject("Second", StorageType.Internal, first.SpatialReference, null);
			App.Project = second;
			MvxExtensions.ShowViewModel<FeatureClassFromProjectViewModel>(null);
			Screen<FeatureClassFromProjectView>(v =>
			{
				var list = (MvxListView)v.FindViewById(Resource.Id.lvwLayerFromProject);
				Main.RunOnMainSync(() => list.PerformItemClick(null, 0, 0));
				Assert.Equal(2, list.Adapter.Count);
				var row = list.Adapter.GetView(1, null, list);
				Assert.IsType<ImageView>(row.FindViewById(Resource.Id.imgView_symbol));
				NoErrors("FeatureClassFromProjectView rows");
			});
		}
	}
}
