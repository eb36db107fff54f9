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
using ALRINOR.Zeno.UIControls.Platform.Android;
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

		// the list view of the screen on top
		static T List<T>() where T : MvxListView => AttributeScreensTests.Find<T>(Activity.CurrentActivity.Window.DecorView);

		// the list's row that shows all the texts, once the list has laid it out
		internal static Android.Views.View Row(AbsListView list, params string[] texts)
		{
			Android.Views.View row = null;
			WaitOnMain(() => (row = Enumerable.Range(0, list.ChildCount).Select(list.GetChildAt).SingleOrDefault(r => texts.All(text => AttributeScreensTests.All<TextView>(r).Any(t => t.Text == text)))) != null);
			return row;
		}

		// the list's row that shows the text tapped, or held for a long press
		internal static void TapRow(AbsListView list, string text, bool hold = false) => Tap(list, Row(list, text), hold);

		// the list's row tapped, or held for a long press
		internal static void Tap(AdapterView list, Android.Views.View row, bool hold = false)
		{
			Main.RunOnMainSync(() => { int position = list.IndexOfChild(row); if (hold) list.PerformItemLongClick(row, position, position); else list.PerformItemClick(row, position, position); });
		}

		[Fact]
		public void LayerScreensOpenFromTheLayerListWithTheViewsTheirJobsUse() => AppProcess.Run(typeof(LayerScreensTests), nameof(OpenLayerScreens));

		public static void OpenLayerScreens()
		{
			WatchLog();
			// past the licence gate: open the default project as the project list does
			IProject first = Projects.Projects.First();
			App.Project = first;
			AddLayer(first, "Trees");
			NoErrors("start");

			// the layer list from the drawer lists the layer; its add-data dialog lists the sources
			Main.RunOnMainSync(() => Activity.RunningActivities.OfType<MapActivity>().Single().FindViewById<ListView>(Resource.Id.drawerMenu).PerformItemClick(null, 1, 1));
			var toc = Opened<TocViewModel>();
			NoErrors("TocView");
			var layers = List<DraggableListView>();
			Assert.Contains(Enumerable.Range(0, layers.Adapter.Count), i => ((NodeViewModel)layers.Adapter.GetRawItem(i)).Layer.Name == "Trees");
			toc.AddLayerCommand.Execute(null);
			Dialog<AddDataView>(d => Assert.Contains(AttributeScreensTests.Find<DataTemplateListView>(d.Window.DecorView).ItemsSource.Cast<SelectableListViewItem>(), i => i.Name == Strings.NewLayer));
			toc.Entries.Single(e => ((NodeViewModel)e).Layer.Name == "Trees").IsSelected = true;
			toc.RenameSelectedLayerCommand.Execute(null);
			Dialog<LayerEditView>(d => Assert.Equal("Trees", AttributeScreensTests.Find<EditText>(d.Window.DecorView).Text));
			toc.Entries.Single(e => ((NodeViewModel)e).Layer.Name == "Trees").IsSelected = false;

			// a tap on the layer opens its settings; their list opens the symbology and the info
			Tap(layers, Row(layers, "Trees"));
			Opened<LayerSettingsFeatureViewModel>();
			NoErrors("LayerSettingsFeatureView");
			var settings = List<MvxListView>();
			Tap(settings, Row(settings, Strings.Symbology));
			Screen<EditSymbologyFeatureLayerView>(v => Row(AttributeScreensTests.Find<MvxListView>(v.Window.DecorView), Strings.Symbol));
			Tap(settings, Row(settings, Strings.LayerInfo));
			Screen<LayerInfoView>(v => Row((MvxListView)v.FindViewById(Resource.Id.layer_info_listView), Strings.GeometryType));
			Screen<LayerSettingsFeatureView>();

			// the add-data sources: a new layer, the map services with a new service's dialog
			var addData = new AddDataViewModel();
			addData.OpenDataSource.Execute(addData.Items.Single(i => i.Name == Strings.NewLayer));
			Screen<FeatureClassCreationView>(v => Assert.Equal(3, AttributeScreensTests.Find<MvxSpinner>(v.Window.DecorView).Adapter.Count));
			addData.OpenDataSource.Execute(addData.Items.Single(i => i.Name == Strings.WebMapService));
			var services = Opened<WmsManagementViewModel>();
			var serviceList = List<MvxListView>();
			Assert.True(serviceList.Adapter.Count > 0);
			services.AddServiceCommand.Execute(null);
			Dialog<WmsConnectionView>(d => Assert.Equal(4, AttributeScreensTests.All<EditText>(d.Window.DecorView).Count()));
			Screen<WmsManagementView>();
			Screen<TocView>();

			// layers of another project, listed through the screen's own row templates
			// switched on the main thread, as the project list does
			Main.RunOnMainSync(() => App.Project = Projects.CreateProject("Second", StorageType.Internal, first.SpatialReference, null));
			addData.OpenDataSource.Execute(addData.Items.Single(i => i.Name == Strings.Project));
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
