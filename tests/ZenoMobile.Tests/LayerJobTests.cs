using System;
using System.IO;
using System.Linq;
using System.Threading;
using Android.Views;
using Android.Widget;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.DataSources;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.Map;
using ALRINOR.Zeno.UIControls.Platform.Android;
using ALRINOR.Zeno.ZenoMobile;
using MvvmCross.Core.Views;
using MvvmCross.Droid.FullFragging.Fragments;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;
using Xunit;

namespace ZenoMobile.Tests
{
	/// <summary>The layer jobs inside the started app, on its default project.</summary>
	public class LayerJobTests
	{
		// past the licence gate: open the default project as the project list does
		internal static IZenoMobileApplication OpenProject()
		{
			// dialogs open over the top activity: wait until the start has shown the licence overview
			var top = Mvx.Resolve<IMvxAndroidCurrentTopActivity>();
			Assert.True(SpinWait.SpinUntil(() => top.Activity is LicenseOverviewView, 30000));
			var app = (IZenoMobileApplication)ZenoApp.GetInstance();
			app.Project = ((IProjectManagement)app).Projects.First();
			return app;
		}

		/// <summary>The view model of the dialog the app has shown over the top activity.</summary>
		internal static T Dialog<T>() where T : class
		{
			string tag = Mvx.Resolve<IMvxViewsContainer>().GetViewType(typeof(T)).Name;
			var top = Mvx.Resolve<IMvxAndroidCurrentTopActivity>();
			MvxDialogFragment fragment = null;
			var main = new Android.App.Instrumentation();
			main.WaitForIdleSync();
			Assert.True(SpinWait.SpinUntil(() =>
			{
				main.RunOnMainSync(() => fragment = (MvxDialogFragment)top.Activity.FragmentManager.FindFragmentByTag(tag));
				return fragment != null;
			}, 10000), tag);
			return (T)fragment.ViewModel;
		}

		/// <summary>The view model of the screen the app has opened on top.</summary>
		internal static T Screen<T>() where T : class
		{
			var top = Mvx.Resolve<IMvxAndroidCurrentTopActivity>();
			T viewModel = null;
			new Android.App.Instrumentation().WaitForIdleSync();
			Assert.True(SpinWait.SpinUntil(() => (viewModel = (top.Activity as MvvmCross.Core.Views.IMvxView)?.ViewModel as T)?.GetType() == typeof(T), 10000), typeof(T).Name);
			// the activity is on top from its creation on: let its start (create, resume) end
			new Android.App.Instrumentation().WaitForIdleSync();
			return viewModel;
		}

		static int IndexOf(IMap map, string name) => Array.IndexOf(LayerNames(map), name);

		static string[] LayerNames(IMap map) => Enumerable.Range(0, map.NumLayers).Select(i => map.GetLayer(i).Name).ToArray();

		/// <summary>Chooses the source in the layer list's add-data dialog, as the user does.</summary>
		internal static void AddData(string source)
		{
			MvxExtensions.ShowViewModel<TocViewModel>(null);
			Screen<TocViewModel>().AddLayerCommand.Execute(null);
			var add = Dialog<AddDataViewModel>();
			// on the main thread, as a tap: closing, the dialog refreshes the list while the list pauses for the next screen
			Main.RunOnMainSync(() => add.OpenDataSource.Execute(add.Items.Single(i => i.Name == source)));
		}

		/// <summary>Opens the layer's settings as a tap on it in the layer list does, and taps the entry's row (by its description: the info entry has no name).</summary>
		static void LayerSetting(IMap map, string layer, LayerSettingsBaseViewModel.SettingItemIDs entry)
		{
			int index = IndexOf(map, layer);
			LayerSettingsFactory.ShowLayerSettingsViewForLayer(map.GetLayer(index), index.ToString());
			var settings = Screen<LayerSettingsFeatureViewModel>();
			TapRow(settings.Items.Single(i => i.ID == (int)entry).Description);
		}

		static View Top => Android.App.Activity.CurrentActivity.Window.DecorView;

		static readonly Android.App.Instrumentation Main = new Android.App.Instrumentation();

		/// <summary>The row that shows the text in the list of the screen on top.</summary>
		static View Row(string text) => LayerScreensTests.Row(AttributeScreensTests.Find<AbsListView>(Top), text);

		// the named row dragged by touch: held past the long-press timeout, moved down past the last row in steps, lifted
		static void DragDown(AbsListView list, string name)
		{
			var row = Row(name);
			int x = row.Width / 2, y = (row.Top + row.Bottom) / 2;
			void Touch(MotionEventActions action) { Main.RunOnMainSync(() => list.DispatchTouchEvent(MotionEvent.Obtain(0, 0, action, x, y, 0))); Thread.Sleep(150); }
			Touch(MotionEventActions.Down);
			Thread.Sleep(700);
			for (int bottom = list.GetChildAt(list.ChildCount - 1).Bottom; y < bottom; y += row.Height / 4)
				Touch(MotionEventActions.Move);
			Touch(MotionEventActions.Up);
		}

		/// <summary>Taps (or holds) the row that shows the text in the list of the screen on top.</summary>
		static void TapRow(string text, bool hold = false) => LayerScreensTests.TapRow(AttributeScreensTests.Find<AbsListView>(Top), text, hold);

		/// <summary>Whether the row that shows the text shows its tick.</summary>
		static bool Ticked(string text)
		{
			var box = AttributeScreensTests.All<CheckBox>(Row(text)).Last();
			return box.Checked && box.Visibility == ViewStates.Visible;
		}

		/// <summary>Whether the view shows the text (in a view that is not hidden).</summary>
		static bool Shows(View view, string text) =>
			AttributeScreensTests.All<TextView>(view).Any(t => t.Text == text && t.Visibility == ViewStates.Visible);

		static IFeatureClass OpenClass(IZenoMobileApplication app, string name)
		{
			var factory = (IWorkspaceFactory)new ShapefileWorkspaceFactoryClass();
			return ((IFeatureWorkspace)factory.OpenWorkspace(app.Project.GetPath(ProjectPathType.Root), null)).OpenFeatureClass(name);
		}

		/// <summary>Creates a layer of the geometry type through the creation dialog, as the add-data list does.</summary>
		internal static void CreateLayer(string name, int type)
		{
			var creation = new FeatureClassCreationViewModel();
			var bundle = new MvvmCross.Core.ViewModels.MvxBundle();
			bundle.Data[FeatureClassCreationViewModel.PARAMETER_GEOMETRY_TYPE] = type.ToString();
			creation.Init(bundle);
			creation.AliasName = name;
			creation.Apply.Execute(null);
		}

		[Fact]
		public void NewLayerIsAShapefileOfItsTypeInTheMap() => AppProcess.Run(typeof(LayerJobTests), nameof(CreateLayerBody));

		public static void CreateLayerBody()
		{
			var app = OpenProject();
			// the add-data dialog's new layer: a line layer, named
			AddData(ALRINOR.Zeno.ZenoMobile.Strings.NewLayer);
			var creation = Screen<FeatureClassCreationViewModel>();
			creation.SelectedType = creation.GeometryTypes.Single(t => (alrinorGeometryType)t.Value == alrinorGeometryType.alrinorGeometryPolyline);
			creation.AliasName = "Pipes";
			creation.Apply.Execute(null);
			Assert.Contains("Pipes", LayerNames(app.Map));
			Assert.Contains(app.Project.Layers, l => l.Name == "Pipes");
			IFeatureClass pipes = OpenClass(app, "Pipes");
			Assert.Equal(alrinorGeometryType.alrinorGeometryPolyline, pipes.ShapeType);
			Assert.True(((ITable)pipes).Fields.GetFieldIndex("Picture") >= 0);
			Assert.True(((ITable)pipes).Fields.GetFieldIndex("Length") >= 0);

			// the name is taken now: a second dialog offers another and refuses it typed
			var again = new FeatureClassCreationViewModel();
			again.AliasName = "Pipes";
			Assert.NotEqual("Pipes", again.DatabaseName);
			again.DatabaseName = "Pipes";
			again.Apply.Execute(null);
			Assert.False(again.IsDatabaseNameValid);
			Assert.Single(LayerNames(app.Map), "Pipes");

			// a stray file that is no layer under the database name typed: OK says the layer could not be made and leaves the dialog open, with no layer
			string root = Path.TrimEndingDirectorySeparator(app.Project.GetPath(ProjectPathType.Root));
			File.WriteAllBytes(Path.Combine(root, "Tanks.shp"), new byte[0]);
			AddData(ALRINOR.Zeno.ZenoMobile.Strings.NewLayer);
			var tanks = Screen<FeatureClassCreationViewModel>();
			SensorJobTests.Type(Top, "Tanks", 0);
			SensorJobTests.Type(Top, "Tanks", 1);
			SensorJobTests.Press(Top, tanks.AcceptButtonText);
			AppProcess.WaitFor(() => Toast.Shown.Contains(ALRINOR.Zeno.ZenoMobile.Strings.AddDataFailed));
			Assert.Same(tanks, Screen<FeatureClassCreationViewModel>());
			Assert.DoesNotContain("Tanks", LayerNames(app.Map));
			SensorJobTests.Press(Top, tanks.CancelButtonText);

			// while the project folder is away the dialog cannot open it, and Cancel still closes it and says so
			object cancelled = null;
			var closed = new ManualResetEventSlim();
			var token = Mvx.Resolve<MvvmCross.Plugins.Messenger.IMvxMessenger>().Subscribe<MvxNotificationMessage>(m =>
			{
				if (m.Id == MvxNotificationMessage.MessageId.FeatureClassCreationViewClosed)
				{
					cancelled = m.Parameters;
					closed.Set();
				}
			});
			Directory.Move(root, root + ".away");
			try
			{
				AddData(ALRINOR.Zeno.ZenoMobile.Strings.NewLayer);
				var away = Screen<FeatureClassCreationViewModel>();
				SensorJobTests.Press(Top, away.CancelButtonText);
				Assert.True(closed.Wait(10000));
				Assert.Equal(DialogViewResult.Cancel, cancelled);
				Screen<TocViewModel>();
			}
			finally
			{
				Directory.Move(root + ".away", root);
			}
			GC.KeepAlive(token);
		}

		[Fact]
		public void NewLayerTakesTheTypeChosenAfterItsSymbologyWasOpened() => AppProcess.Run(typeof(LayerJobTests), nameof(TypeAfterSymbologyBody));

		public static void TypeAfterSymbologyBody()
		{
			var app = OpenProject();
			AddData(ALRINOR.Zeno.ZenoMobile.Strings.NewLayer);
			var creation = Screen<FeatureClassCreationViewModel>();
			SensorJobTests.Type(Top, "Meters", 0);
			// the symbology of the point layer the dialog makes for it, and back
			SensorJobTests.Press(Top, creation.SymbologyTitle);
			Screen<EditSymbologyFeatureLayerViewModel>();
			Main.RunOnMainSync(() => Android.App.Activity.CurrentActivity.Finish());
			Assert.Same(creation, Screen<FeatureClassCreationViewModel>());
			// a line layer after all: OK makes it under the name typed
			creation.SelectedType = creation.GeometryTypes.Single(t => (alrinorGeometryType)t.Value == alrinorGeometryType.alrinorGeometryPolyline);
			SensorJobTests.Press(Top, creation.AcceptButtonText);
			Assert.True(creation.IsDatabaseNameValid);
			Assert.Single(LayerNames(app.Map), "Meters");
			Assert.Equal(alrinorGeometryType.alrinorGeometryPolyline, OpenClass(app, "Meters").ShapeType);
		}

		[Fact]
		public void SelectedLayersAreRemovedOnlyOnOkAndOneIsRenamed() => AppProcess.Run(typeof(LayerJobTests), nameof(RemoveRenameBody));

		public static void RemoveRenameBody()
		{
			var app = OpenProject();
			CreateLayer("Wells", (int)alrinorGeometryType.alrinorGeometryPoint);
			CreateLayer("Roads", (int)alrinorGeometryType.alrinorGeometryPolyline);
			MvxExtensions.ShowViewModel<TocViewModel>(null);
			var toc = Screen<TocViewModel>();
			// a long press on a layer's row selects it, a tap then another; each selected row shows its tick
			Assert.False(Ticked("Wells"));
			TapRow("Wells", hold: true);
			TapRow("Roads");
			Assert.True(Ticked("Wells") && Ticked("Roads"));
			toc.DeleteSelectedLayersCommand.Execute(null);
			Dialog<ConfirmationDialogViewModel>().Cancel.Execute(null);
			Assert.Contains("Wells", LayerNames(app.Map));
			toc.DeleteSelectedLayersCommand.Execute(null);
			Dialog<ConfirmationDialogViewModel>().Apply.Execute(null);
			Assert.DoesNotContain("Wells", LayerNames(app.Map));
			Assert.DoesNotContain("Roads", LayerNames(app.Map));
			Assert.DoesNotContain(app.Project.Layers, l => l.Name == "Wells" || l.Name == "Roads");

			CreateLayer("Poles", (int)alrinorGeometryType.alrinorGeometryPoint);
			toc.RefreshLayers();
			TapRow("Poles", hold: true);
			toc.RenameSelectedLayerCommand.Execute(null);
			var rename = Dialog<LayerEditViewModel>();
			// the layer's own name is valid: the message shows only once the typed name is empty
			var edit = AttributeScreensTests.Dialog<LayerEditView>();
			Assert.False(Shows(edit, rename.ValidationMessage));
			SensorJobTests.Type(edit, "");
			Assert.True(Shows(edit, rename.ValidationMessage));
			SensorJobTests.Type(edit, "Masts");
			rename.OkCancelMenubarViewModel.Apply.Execute(null);
			Assert.Contains("Masts", LayerNames(app.Map));
			Assert.Contains("Masts", toc.Entries.Cast<NodeViewModel>().Select(n => n.Name));
		}

		[Fact]
		public void ReorderedListIsTheMapOrderAndSaved() => AppProcess.Run(typeof(LayerJobTests), nameof(ReorderBody));

		public static void ReorderBody()
		{
			var app = OpenProject();
			CreateLayer("Zones", (int)alrinorGeometryType.alrinorGeometryPolygon);
			CreateLayer("Trees", (int)alrinorGeometryType.alrinorGeometryPoint);
			MvxExtensions.ShowViewModel<TocViewModel>(null);
			var toc = Screen<TocViewModel>();
			string[] before = LayerNames(app.Map);
			Assert.Equal(before.Reverse(), toc.Entries.Cast<NodeViewModel>().Select(n => n.Name));

			// the top row dragged by touch below the last row
			DragDown(AttributeScreensTests.Find<DraggableListView>(Top), before.Last());
			AppProcess.WaitFor(() => LayerNames(app.Map).First() == before.Last());
			string[] after = LayerNames(app.Map);
			Assert.Equal(toc.Entries.Cast<NodeViewModel>().Select(n => n.Name).Reverse(), after);
			Assert.Equal(after, app.Project.Layers.Select(l => l.Name));
		}
	
		[Fact]
		public void AttributeAddedThroughTheSchemeEditorIsInTheShapefileUntilDeleted() => AppProcess.Run(typeof(LayerJobTests), nameof(AttributeSchemeBody));

		public static void AttributeSchemeBody()
		{
			var app = OpenProject();
			CreateLayer("Valves", (int)alrinorGeometryType.alrinorGeometryPoint);
			LayerSetting(app.Map, "Valves", LayerSettingsBaseViewModel.SettingItemIDs.Attributes);
			var attributes = Screen<LayerAttributesFeatureViewModel>();
			// the field screen of a new attribute of the type, its names typed (the alias does not fill in the database name: reported)
			FeatureSchemeAttributeBaseViewModel NewField(FeatureAttributeType type, string name)
			{
				attributes.AddAttributeCommand.Execute(null);
				var types = Dialog<FeatureSchemeAttributeEditorViewModel>();
				types.ItemClicked += delegate { };
				types.ItemClickCommand.Execute(new FeatureSchemeAttributeEditorViewModel.FeatureAttributeTypeUiWrapper(type));
				var screen = Screen<FeatureSchemeAttributeBaseViewModel>();
				SensorJobTests.Type(Top, name, 0);
				SensorJobTests.Type(Top, name, 1);
				return screen;
			}
			var field = NewField(FeatureAttributeType.Number, "Pressure");
			// a database name the layer has already is refused, and the screen says why
			SensorJobTests.Type(Top, "Picture", 1);
			Assert.True(Shows(Top, ALRINOR.Zeno.ZenoMobile.Strings.ValidationNameDuplicate));
			// and by OK, which leaves the layer's columns as they were and the screen open
			int columns = ((ITable)OpenClass(app, "Valves")).Fields.NumFields;
			SensorJobTests.Press(Top, field.OkCancelMenubarViewModel.AcceptButtonText);
			Assert.Equal(columns, ((ITable)OpenClass(app, "Valves")).Fields.NumFields);
			Assert.Same(field, Screen<FeatureSchemeAttributeBaseViewModel>());
			SensorJobTests.Type(Top, "Pressure", 1);
			Assert.False(Shows(Top, ALRINOR.Zeno.ZenoMobile.Strings.ValidationNameDuplicate));
			// the number settings: a minimum above the maximum is refused with its message; one decimal more
			Main.RunOnMainSync(() => AttributeScreensTests.Find<Button>(Top).PerformClick());
			var number = AttributeScreensTests.Dialog<FeatureSchemeAttributeNumberEditorView>();
			SensorJobTests.Type(number, "10", 0);
			SensorJobTests.Type(number, "5", 1);
			Assert.True(Shows(number, ALRINOR.Zeno.ZenoMobile.Strings.ValidationMinBiggerThanMax));
			SensorJobTests.Type(number, "50", 1);
			Assert.False(Shows(number, ALRINOR.Zeno.ZenoMobile.Strings.ValidationMinBiggerThanMax));
			SensorJobTests.Press(number, "+");
			Assert.True(Shows(number, "4"));
			SensorJobTests.Press(number, field.OkCancelMenubarViewModel.AcceptButtonText);
			SensorJobTests.Press(Top, field.OkCancelMenubarViewModel.AcceptButtonText);
			ITable valves = (ITable)OpenClass(app, "Valves");
			int pressure = valves.Fields.GetFieldIndex("Pressure");
			Assert.True(pressure >= 0);
			Assert.Equal(alrinorFieldType.alrinorFieldTypeDouble, valves.Fields.GetField(pressure).Type);
			Assert.Equal(4, ((INumericDomain)valves.Fields.GetField(pressure).Domain).NumberOfDecimals);

			// a list attribute: each entry typed into the spare row at the end, which a focus on it adds the next one after
			field = NewField(FeatureAttributeType.List, "Kind");
			Main.RunOnMainSync(() => AttributeScreensTests.Find<Button>(Top).PerformClick());
			var list = AttributeScreensTests.Dialog<FeatureSchemeAttributeListEditorView>();
			foreach (string entry in new[] { "Pillar", "Post" })
			{
				EditText spare = null;
				AppProcess.WaitFor(() => (spare = AttributeScreensTests.All<EditText>(list).LastOrDefault(e => e.Text == "")) != null);
				Main.RunOnMainSync(() => { spare.RequestFocus(); spare.Text = entry; });
			}
			SensorJobTests.Press(list, field.OkCancelMenubarViewModel.AcceptButtonText);
			SensorJobTests.Press(Top, field.OkCancelMenubarViewModel.AcceptButtonText);
			valves = (ITable)OpenClass(app, "Valves");
			var kinds = (IListDomain)valves.Fields.GetField(valves.Fields.GetFieldIndex("Kind")).Domain;
			Assert.Equal(new[] { "Pillar", "Post" }, Enumerable.Range(0, kinds.NumFields).Select(i => { kinds.GetItem(i, out object value, out string alias); return alias; }));

			// a new number attribute offers the types it may take in its list; its number settings opened and cancelled,
			// then a date picked from the list: OK adds a date column
			field = NewField(FeatureAttributeType.Number, "Installed");
			var typeList = AttributeScreensTests.Find<MvvmCross.Binding.Droid.Views.MvxSpinner>(Top);
			Assert.Equal(ViewStates.Visible, typeList.Visibility);
			Main.RunOnMainSync(() => AttributeScreensTests.Find<Button>(Top).PerformClick());
			SensorJobTests.Press(AttributeScreensTests.Dialog<FeatureSchemeAttributeNumberEditorView>(), field.OkCancelMenubarViewModel.CancelButtonText);
			Main.RunOnMainSync(() => typeList.SetSelection(field.DataTypes.FindIndex(t => t.Value == FeatureAttributeType.DateTime)));
			SensorJobTests.Press(Top, field.OkCancelMenubarViewModel.AcceptButtonText);
			Assert.Same(attributes, Screen<LayerAttributesFeatureViewModel>());
			valves = (ITable)OpenClass(app, "Valves");
			int installed = valves.Fields.GetFieldIndex("Installed");
			Assert.True(installed >= 0);
			Assert.Equal(alrinorDomainType.alrinorDomainTypeDateTime, valves.Fields.GetField(installed).Domain.Type);

			// a long press on the attribute's row selects it
			attributes.Refresh();
			TapRow("Pressure", hold: true);
			attributes.DeleteSelectedItems.Execute(null);
			Dialog<ConfirmationDialogViewModel>().Apply.Execute(null);
			Assert.DoesNotContain("Pressure", attributes.Items.Select(i => i.Name));
			Assert.True(((ITable)OpenClass(app, "Valves")).Fields.GetFieldIndex("Pressure") < 0);
		}
	
		const string Wells = @"<?xml version=""1.0"" encoding=""UTF-8""?>
<kml xmlns=""http://www.opengis.net/kml/2.2""><Document><Folder><name>Wells</name>
<Placemark><name>North</name><ExtendedData><Data name=""Owner""><value>Town</value></Data></ExtendedData><Point><coordinates>8.5,47.25,400</coordinates></Point></Placemark>
<Placemark><name>South</name><ExtendedData><Data name=""Owner""><value>Farm</value></Data></ExtendedData><Point><coordinates>8.75,47.0,410</coordinates></Point></Placemark>
</Folder></Document></kml>";

		/// <summary>Imports a point layer "Wells" of two wells.</summary>
		internal static void ImportWells()
		{
			string kml = Path.Combine(Android.Content.DataRoot.Path, "wells.kml");
			File.WriteAllText(kml, Wells);
			var import = new LayerFileController();
			var imported = new ManualResetEventSlim();
			import.OnFilesSelectionFinished += () => imported.Set();
			import.OnFilesSelected(new[] { kml });
			Assert.True(imported.Wait(60000));
		}

		/// <summary>Selects the layers in the list and exports them with the controller into the folder, as the list's share menu does.</summary>
		static string[] Export(IZenoMobileApplication app, Type controller, string folder, params string[] layers)
		{
			Directory.CreateDirectory(folder);
			var bundle = new MvvmCross.Core.ViewModels.MvxBundle();
			bundle.Data.Add("IFolderSelectionController", controller.ToString());
			bundle.Data.Add("RootDir", folder);
			var selected = Enumerable.Range(0, app.Map.NumLayers).Select(i => app.Map.GetLayer(i)).Where(l => layers.Contains(l.Name)).ToList();
			if (controller == typeof(LayerFileExportController))
			{
				bundle.Data.Add("ProjectPath", app.Project.GetPath(ProjectPathType.Root));
				bundle.Data.Add("ArchiveExtension", "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".shp");
				LayerFileExportController.AddToBundle(bundle, selected);
			}
			else
				LayerExportControllerBase.BundleParameters.AddToBundle(bundle, selected);
			MvxExtensions.ShowViewModel<DataListViewModel>(bundle);
			var list = Screen<DataListViewModel>();
			var done = new ManualResetEventSlim();
			string error = null;
			var events = (IFolderSelectionControllerEvents)list.FolderSelectionController;
			events.OnFolderSelectedFinished += _ => done.Set();
			events.OnFolderSelectedError += message => { error = message; done.Set(); };
			CloudJobTests.ChooseFolder(ALRINOR.Zeno.AppCore.Strings.FolderChooseText);
			Assert.True(done.Wait(60000));
			Assert.Null(error);
			return Directory.GetFiles(folder, "*.zip", SearchOption.AllDirectories);
		}

		static string Unzipped(string zip, string ending)
		{
			using (var archive = System.IO.Compression.ZipFile.OpenRead(zip))
			using (var reader = new StreamReader(archive.Entries.Single(e => e.Name.EndsWith(ending)).Open()))
				return reader.ReadToEnd();
		}

		[Fact]
		public void SelectedLayerIsExportedAsKmlAsciiAndShapefileArchives() => AppProcess.Run(typeof(LayerJobTests), nameof(ExportToFolderBody));

		public static void ExportToFolderBody()
		{
			var app = OpenProject();
			ImportWells();
			string exports = Path.Combine(Android.Content.DataRoot.Path, "exports");

			string zip = Assert.Single(Export(app, typeof(KmlExportController), Path.Combine(exports, "kml"), "Wells"));
			Assert.EndsWith(".kml.zip", zip);
			string text = Unzipped(zip, ".kml");
			Assert.Contains("<SimpleData name=\"Owner\">Town</SimpleData>", text);
			Assert.Matches(@"8\.50*,47\.250*", text);

			// a layer whose name holds an ampersand and an apostrophe: its wells are written into its folder of the file
			string named = Path.Combine(Android.Content.DataRoot.Path, "named.kml");
			File.WriteAllText(named, Wells.Replace("<name>Wells</name>", "<name>Tom &amp; Jerry's</name>"));
			var import = new LayerFileController();
			var imported = new ManualResetEventSlim();
			import.OnFilesSelectionFinished += () => imported.Set();
			import.OnFilesSelected(new[] { named });
			Assert.True(imported.Wait(60000));
			text = Unzipped(Assert.Single(Export(app, typeof(KmlExportController), Path.Combine(exports, "named"), "Tom & Jerry's")), ".kml");
			var kml = System.Xml.Linq.XDocument.Parse(text);
			var layerFolder = kml.Descendants().Single(e => e.Name.LocalName == "Folder");
			Assert.Equal("Tom & Jerry's", layerFolder.Elements().Single(e => e.Name.LocalName == "name").Value);
			Assert.Equal(2, layerFolder.Elements().Count(e => e.Name.LocalName == "Placemark"));

			// a layer made in the app, with its picture link field, and a date field added
			CreateLayer("Pipes", (int)alrinorGeometryType.alrinorGeometryPolyline);
			IField laid = new FieldClass();
			laid.Name = "Laid";
			laid.Type = alrinorFieldType.alrinorFieldTypeDate;
			((ITable)((IFeatureLayer)app.Map.GetLayer(IndexOf(app.Map, "Pipes"))).FeatureClass).AddField(laid);
			text = Unzipped(Assert.Single(Export(app, typeof(KmlExportController), Path.Combine(exports, "pipes"), "Pipes")), ".kml");
			Assert.Contains("<SimpleField type=\"string\" name=\"Picture\">", text);
			Assert.Contains("<SimpleField type=\"string\" name=\"Laid\">", text);

			zip = Assert.Single(Export(app, typeof(AsciiExportController), Path.Combine(exports, "ascii"), "Wells"));
			Assert.EndsWith(".txt.zip", zip);
			Assert.Contains("Town", Unzipped(zip, ".txt"));

			zip = Assert.Single(Export(app, typeof(LayerFileExportController), Path.Combine(exports, "shape"), "Wells"));
			using (var archive = System.IO.Compression.ZipFile.OpenRead(zip))
				Assert.Contains(archive.Entries, e => e.Name.EndsWith(".shp"));

			// KML is written in WGS84 whatever the project's system
			var utm = new ALRINOR.Zeno.SpatialReferences.SpatialReferenceFactoryClass().GetSpatialReferenceSet("UTM/WGS 84 North").GetSpatialReferenceByName("WGS 84 / UTM zone 32N");
			app.Project = ((IProjectManagement)app).CreateProject("Zurich", ALRINOR.SystemUtilities.StorageType.Internal, utm, null);
			ImportWells();
			Assert.True(((IPoint)((IFeatureLayer)app.Map.GetLayer(IndexOf(app.Map, "Wells"))).FeatureClass.Search(null, false).NextFeature().Shape).X > 100000);
			text = Unzipped(Assert.Single(Export(app, typeof(KmlExportController), Path.Combine(exports, "utm"), "Wells")), ".kml");
			string[] north = System.Text.RegularExpressions.Regex.Match(text, "<coordinates>([^<]*)</coordinates>").Groups[1].Value.Split(',');
			Assert.Equal(8.5, double.Parse(north[0], System.Globalization.CultureInfo.InvariantCulture), 6);
			Assert.Equal(47.25, double.Parse(north[1], System.Globalization.CultureInfo.InvariantCulture), 6);
		}
	
		[Fact]
		public void ColourSymbolAndSizeChosenInTheSymbologyScreenAreTheLayersSymbol() => AppProcess.Run(typeof(LayerJobTests), nameof(SymbologyBody));

		/// <summary>Sets the size dialog's slider to the size, reads it back and presses OK.</summary>
		static void SetSize(int size)
		{
			var dialog = AttributeScreensTests.Dialog<SymbolSizeEditorView>();
			Main.RunOnMainSync(() => AttributeScreensTests.Find<SeekBar>(dialog).Progress = size);
			Assert.True(Shows(dialog, size.ToString()));
			SensorJobTests.Press(dialog, Dialog<SymbolSizeEditorViewModel>().AcceptButtonText);
		}

		public static void SymbologyBody()
		{
			var app = OpenProject();
			CreateLayer("Fences", (int)alrinorGeometryType.alrinorGeometryPolyline);
			LayerSetting(app.Map, "Fences", LayerSettingsBaseViewModel.SettingItemIDs.Symbology);
			Screen<EditSymbologyFeatureLayerViewModel>();

			TapRow(ALRINOR.Zeno.ZenoMobile.Strings.Color);
			var colour = Dialog<ColorPickerDialogViewModel>();
			colour.Color = System.Drawing.Color.FromArgb(255, 200, 30, 10);
			colour.Apply.Execute(null);
			TapRow(ALRINOR.Zeno.ZenoMobile.Strings.Width);
			SetSize(4);

			var symbol = (ISimpleLineSymbol)((IFeatureLayer)app.Map.GetLayer(IndexOf(app.Map, "Fences"))).Symbol;
			Assert.Equal(unchecked((int)0xFFC81E0A), symbol.Color.ARGB);
			Assert.Equal(4.0, symbol.Width);

			// a point layer's symbol picked from the symbols the picker shows, and its size set
			CreateLayer("Posts", (int)alrinorGeometryType.alrinorGeometryPoint);
			LayerSetting(app.Map, "Posts", LayerSettingsBaseViewModel.SettingItemIDs.Symbology);
			Screen<EditSymbologyFeatureLayerViewModel>();
			TapRow(ALRINOR.Zeno.ZenoMobile.Strings.Symbol);
			var grid = AttributeScreensTests.Find<GridView>(AttributeScreensTests.Dialog<SymbolPickerDialogView>());
			AppProcess.WaitOnMain(() => grid.ChildCount == 2 && AttributeScreensTests.All<ImageView>(grid).All(cell => cell.Bitmap != null));
			Main.RunOnMainSync(() => grid.PerformItemClick(grid.GetChildAt(1), 1, 1));
			TapRow(ALRINOR.Zeno.ZenoMobile.Strings.Size);
			SetSize(12);
			var post = (ISimplePointSymbol)((IFeatureLayer)app.Map.GetLayer(IndexOf(app.Map, "Posts"))).Symbol;
			Assert.Equal(alrinorPointSymbolStyle.alrinorPointSymbolStyleCirclesWithOutline, post.Style);
			Assert.Equal(12.0, post.Size);
		}

		[Fact]
		public void PointSymbolsOfAChosenColourArePreviewedInThatColour() => AppProcess.Run(typeof(LayerJobTests), nameof(SymbolPreviewBody));

		public static void SymbolPreviewBody()
		{
			var app = OpenProject();
			CreateLayer("Posts", (int)alrinorGeometryType.alrinorGeometryPoint);
			LayerSetting(app.Map, "Posts", LayerSettingsBaseViewModel.SettingItemIDs.Symbology);
			Screen<EditSymbologyFeatureLayerViewModel>();
			TapRow(ALRINOR.Zeno.ZenoMobile.Strings.Color);
			var colour = Dialog<ColorPickerDialogViewModel>();
			colour.Color = System.Drawing.Color.FromArgb(255, 255, 0, 0);
			colour.Apply.Execute(null);
			// the picker's circle is drawn in the symbol's colour: red at its centre
			TapRow(ALRINOR.Zeno.ZenoMobile.Strings.Symbol);
			var grid = AttributeScreensTests.Find<GridView>(AttributeScreensTests.Dialog<SymbolPickerDialogView>());
			AppProcess.WaitOnMain(() => grid.ChildCount == 2 && AttributeScreensTests.All<ImageView>(grid).All(cell => cell.Bitmap != null));
			var circle = AttributeScreensTests.All<ImageView>(grid).First().Bitmap;
			Assert.Equal(Android.Graphics.Color.Red.ToArgb(), circle.GetPixel(circle.Width / 2, circle.Height / 2));
		}
	
		[Fact]
		public void LayerInformationGivesTypeCountAndExtent() => AppProcess.Run(typeof(LayerJobTests), nameof(LayerInfoBody));

		public static void LayerInfoBody()
		{
			var app = OpenProject();
			ImportWells();
			LayerSetting(app.Map, "Wells", LayerSettingsBaseViewModel.SettingItemIDs.Info);
			Screen<LayerInfoViewModel>();
			// each row shows its title over its value, and the extent's four sides show
			string[] Shown(string title) => AttributeScreensTests.All<TextView>(Row(title)).Select(t => t.Text).ToArray();
			Assert.Equal(new[] { ALRINOR.Zeno.ZenoMobile.Strings.Features, "2" }, Shown(ALRINOR.Zeno.ZenoMobile.Strings.Features));
			Assert.Equal(new[] { ALRINOR.Zeno.ZenoMobile.Strings.GeometryType, ALRINOR.Zeno.ZenoMobile.AppUtilities.GetGeometryTypeDisplayText(alrinorGeometryType.alrinorGeometryPoint) }, Shown(ALRINOR.Zeno.ZenoMobile.Strings.GeometryType));
			Assert.All(new[] { "47.250000", "47.000000", "8.500000", "8.750000" }, side => Assert.True(Shows(Top, side)));
		}
	
		[Fact]
		public void LayerOfAnotherProjectIsCopiedWithItsSymbolAndFields() => AppProcess.Run(typeof(LayerJobTests), nameof(CopyFromProjectBody));

		public static void CopyFromProjectBody()
		{
			var app = OpenProject();
			// another project holding a point layer "Hydrants" with a red symbol, a list field and a running number that is at 7
			var other = ((IProjectManagement)app).CreateProject("Depot", ALRINOR.SystemUtilities.StorageType.Internal, app.Project.SpatialReference, null);
			IGeometryDefinition geoDef = new GeometryDefinitionClass();
			geoDef.GeometryType = alrinorGeometryType.alrinorGeometryPoint;
			geoDef.SpatialReference = app.Project.SpatialReference;
			IFields fields = new FieldsClass();
			IField kind = new FieldClass();
			kind.Name = "Kind";
			kind.Type = alrinorFieldType.alrinorFieldTypeString;
			IListDomain kinds = new ListDomainClass();
			kinds.AddItem("pillar", "Pillar");
			kind.Domain = (IDomain)kinds;
			fields.AddField(kind);
			IAutoNumberField number = new AutoNumberFieldClass();
			((IField)number).Name = "No";
			number.StartValue = 7;
			fields.AddField((IField)number);
			var factory = (IWorkspaceFactory)new ShapefileWorkspaceFactoryClass();
			var workspace = (IFeatureWorkspace)factory.OpenWorkspace(other.GetPath(ProjectPathType.Root), null);
			var layer = new ShapefileLayerClass();
			((IFeatureLayer)layer).FeatureClass = workspace.CreateFeatureClass("Hydrants", geoDef, fields);
			((ILayer)layer).Name = "Hydrants";
			IRgbColor red = new RgbColorClass();
			red.SetARGB(255, 255, 0, 0);
			((ISimplePointSymbol)((IFeatureLayer)layer).Symbol).Color = red;
			((Project)other).AddLayer((ILayer)layer);

			AddData(ALRINOR.Zeno.ZenoMobile.Strings.Project);
			Screen<FeatureClassFromProjectViewModel>();
			// a tap on the project's row lists its layers; a long press on the layer's row ticks it; the action bar's add copies it
			TapRow("Depot");
			TapRow("Hydrants", hold: true);
			Assert.True(Ticked("Hydrants"));
			Main.RunOnMainSync(() => ActionMode.Current.Menu.PerformIdentifierAction(0, 0));
			// the copy's symbol and fields are set by the map's layer-added handler, after the layer is in the map
			IFeatureLayer copied = null;
			IDomain Kind() => ((ITable)copied.FeatureClass).Fields.GetField(((ITable)copied.FeatureClass).Fields.GetFieldIndex("Kind")).Domain;
			Assert.True(SpinWait.SpinUntil(() => IndexOf(app.Map, "Hydrants") >= 0
				&& (copied = (IFeatureLayer)app.Map.GetLayer(IndexOf(app.Map, "Hydrants"))).Symbol != null
				&& ((ISimplePointSymbol)copied.Symbol).Color.ARGB == unchecked((int)0xFFFF0000) && Kind() != null, 30000));
			Assert.StartsWith(app.Project.GetPath(ProjectPathType.Root).TrimEnd('/'), ((IDataLayer)(ILayer)copied).DataSource);
			((IListDomain)Kind()).GetItem(0, out object value, out string alias);
			Assert.Equal(("pillar", "Pillar"), ((string)value, alias));
			// the copy's running number starts at 1; the other project's goes on at 7
			IAutoNumberField No(IFeatureLayer of) => (IAutoNumberField)((ITable)of.FeatureClass).Fields.GetField(((ITable)of.FeatureClass).Fields.GetFieldIndex("No"));
			Assert.Equal(1, No(copied).StartValue);
			Assert.Equal(7, No((IFeatureLayer)layer).StartValue);
		}
	
		const string Site = "0\nSECTION\n2\nENTITIES\n0\nLINE\n8\nFence\n10\n1000\n20\n2000\n30\n0\n11\n1050\n21\n2010\n31\n0\n0\nPOINT\n8\nTrees\n10\n1020\n20\n2030\n30\n0\n0\nENDSEC\n0\nEOF\n";

		[Fact]
		public void DrawingPickedInTheDownloadsIsADrawingLayerWhoseLayersAreHiddenAndShownInItsSettings() => AppProcess.Run(typeof(LayerJobTests), nameof(CadDrawingBody));

		public static void CadDrawingBody()
		{
			var app = OpenProject();
			CreateLayer("Wells", (int)alrinorGeometryType.alrinorGeometryPoint);
			CreateLayer("Poles", (int)alrinorGeometryType.alrinorGeometryPoint);
			File.WriteAllText(Path.Combine(ImportTests.Downloads, "Site.dxf"), Site);
			ImportTests.AddFromDownloads("Site.dxf");
			// a drawing names no system: the app asks, and the user keeps the one it offers
			Dialog<ConfirmationDialogViewModel>().Apply.Execute(null);
			Screen<ALRINOR.Zeno.SurveyEngines.SpatialReferenceViewModel>().Apply.Execute(null);
			AppProcess.WaitFor(() => IndexOf(app.Map, "Site") >= 0);
			var drawing = (ICompositeLayer)(ICadDrawingLayer)app.Map.GetLayer(IndexOf(app.Map, "Site"));

			// the layer list, back on top, opens the drawing's settings, and they its layers
			var toc = Screen<TocViewModel>();
			NodeViewModel site = null;
			AppProcess.WaitFor(() => (site = toc.Entries.ToList().Cast<NodeViewModel>().FirstOrDefault(n => n.Name == "Site")) != null);
			// the expand button in the drawing's row lists its CAD layers under it in the list
			var list = AttributeScreensTests.Find<ALRINOR.Zeno.UIControls.Platform.Android.DraggableListView>(Android.App.Activity.CurrentActivity.Window.DecorView);
			void Expand()
			{
				Button expand = null;
				AppProcess.WaitFor(() => (expand = AttributeScreensTests.All<MvvmCross.Binding.Droid.Views.MvxListItemView>(list).Where(r => r.DataContext == site).Select(AttributeScreensTests.Find<Button>).FirstOrDefault()) != null);
				new Android.App.Instrumentation().RunOnMainSync(() => expand.PerformClick());
			}
			Expand();
			AppProcess.WaitFor(() => Enumerable.Range(0, list.Adapter.Count).Select(i => (NodeViewModel)list.Adapter.GetRawItem(i)).Where(n => n.Parent == site).Select(n => n.Name).SequenceEqual(new[] { "Fence", "Trees" }));
			// with the drawing's layers listed under it, a layer dragged by touch below the last row: the map takes the order of the map layers' rows
			DragDown(list, "Poles");
			AppProcess.WaitFor(() => LayerNames(app.Map).First() == "Poles");
			Assert.Equal(toc.Entries.Cast<NodeViewModel>().Where(n => n.Parent == toc).Select(n => n.Name).Reverse(), LayerNames(app.Map));
			Assert.Equal(LayerNames(app.Map), app.Project.Layers.Select(l => l.Name));
			toc.Poke(site);
			var settings = Screen<LayerSettingsCadDrawingViewModel>();
			settings.ShowSetting.Execute(settings.Items.Single(i => i.ID == (int)LayerSettingsBaseViewModel.SettingItemIDs.Layers));
			TocViewModel layers = null;
			AppProcess.WaitFor(() => (layers = Screen<TocViewModel>()) != toc && layers.Entries.Count > 0);
			Assert.Equal(new[] { "Fence", "Trees" }, layers.Entries.Cast<NodeViewModel>().Select(n => n.Name));
			var fence = layers.Entries.Cast<NodeViewModel>().First();
			Assert.True(fence.Activatable);
			fence.IsActivated = false;
			Assert.False(drawing.GetLayer(0).Visible);
			Assert.True(drawing.GetLayer(1).Visible);
			fence.IsActivated = true;
			Assert.True(drawing.GetLayer(0).Visible);

			// back in the layer list, the drawing dragged below the other layers and its layers listed: a tap on the top layer opens that layer's settings
			Main.RunOnMainSync(() => Android.App.Activity.CurrentActivity.Finish());
			Screen<LayerSettingsCadDrawingViewModel>();
			Main.RunOnMainSync(() => Android.App.Activity.CurrentActivity.Finish());
			AppProcess.WaitFor(() => Screen<TocViewModel>() == toc);
			DragDown(list, "Site");
			AppProcess.WaitFor(() => LayerNames(app.Map).First() == "Site");
			site = toc.Entries.Cast<NodeViewModel>().Single(n => n.Name == "Site");
			Expand();
			AppProcess.WaitFor(() => toc.Entries.ToList().Any(n => n.Parent == site));
			toc.Poke(toc.Entries.First());
			var top = Screen<LayerSettingsFeatureViewModel>();
			top.ShowSetting.Execute(top.Items.Single(i => i.ID == (int)LayerSettingsBaseViewModel.SettingItemIDs.Info));
			Assert.Equal(LayerNames(app.Map).Last(), Screen<LayerInfoViewModel>().Items.First().Description);

			// two drawings picked together: the import is reported finished once both are layers
			string[] picked = { Path.Combine(ImportTests.Downloads, "North.dxf"), Path.Combine(ImportTests.Downloads, "South.dxf") };
			foreach (string file in picked)
				File.WriteAllText(file, Site);
			var import = new LayerFileController();
			string[] atFinish = null;
			var finished = new ManualResetEventSlim();
			import.OnFilesSelectionFinished += () => { atFinish = LayerNames(app.Map); finished.Set(); };
			import.OnFilesSelected(picked);
			Dialog<ConfirmationDialogViewModel>().Apply.Execute(null);
			Screen<ALRINOR.Zeno.SurveyEngines.SpatialReferenceViewModel>().Apply.Execute(null);
			Assert.True(finished.Wait(30000));
			Assert.Contains("North", atFinish);
			Assert.Contains("South", atFinish);
		}

		[Fact]
		public void DrawingWhoseSystemIsNotChosenIsNeitherCopiedNorALayer() => AppProcess.Run(typeof(LayerJobTests), nameof(CancelCadDrawingBody));

		public static void CancelCadDrawingBody()
		{
			var app = OpenProject();
			File.WriteAllText(Path.Combine(ImportTests.Downloads, "Site.dxf"), Site);
			// the user declines the question: the list closes and no coordinate-system page opens
			ImportTests.AddFromDownloads("Site.dxf");
			Dialog<ConfirmationDialogViewModel>().Cancel.Execute(null);
			Screen<TocViewModel>();
			Assert.DoesNotContain(Android.App.Activity.RunningActivities, a => (a as IMvxView)?.ViewModel is ALRINOR.Zeno.SurveyEngines.SpatialReferenceViewModel);
			// the user leaves the coordinate-system page with Cancel: the list closes, and the drawing is neither copied nor a layer
			ImportTests.AddFromDownloads("Site.dxf");
			Dialog<ConfirmationDialogViewModel>().Apply.Execute(null);
			var choice = Screen<ALRINOR.Zeno.SurveyEngines.SpatialReferenceViewModel>();
			EditorJobTests.OnMain(() => choice.Cancel.Execute(null));
			Screen<TocViewModel>();
			Assert.Equal(-1, IndexOf(app.Map, "Site"));
			Assert.Empty(Directory.GetFiles(app.Project.GetPath(ProjectPathType.Root), "Site*"));

			// two drawings picked, Cancel pressed once the first is a layer: the import ends with no error, and neither drawing stays copied or a layer
			string[] picked = { Path.Combine(ImportTests.Downloads, "East.dxf"), Path.Combine(ImportTests.Downloads, "West.dxf") };
			foreach (string file in picked)
				File.WriteAllText(file, Site);
			var import = new LayerFileController();
			string error = null;
			var finished = new ManualResetEventSlim();
			import.OnFilesSelectionError += message => error = message;
			import.OnFilesSelectionFinished += () => finished.Set();
			MapEvents.OnLayerAddedEventHandler cancel = layer => { if (layer.Name == "East") import.Cancel(); };
			((IMapEvents)app.Map).OnLayerAdded += cancel;
			import.OnFilesSelected(picked);
			Dialog<ConfirmationDialogViewModel>().Apply.Execute(null);
			Screen<ALRINOR.Zeno.SurveyEngines.SpatialReferenceViewModel>().Apply.Execute(null);
			Assert.True(finished.Wait(30000));
			AppProcess.WaitFor(() => IndexOf(app.Map, "East") < 0 && Directory.GetFiles(app.Project.GetPath(ProjectPathType.Root), "East*").Length == 0);
			((IMapEvents)app.Map).OnLayerAdded -= cancel;
			Assert.False(SpinWait.SpinUntil(() => error != null, 1000), error);
			Assert.Equal(-1, IndexOf(app.Map, "West"));
			Assert.Empty(Directory.GetFiles(app.Project.GetPath(ProjectPathType.Root), "West*"));
		}

		const string Capabilities = "<?xml version=\"1.0\"?><WMS_Capabilities version=\"1.3.0\" xmlns=\"http://www.opengis.net/wms\"><Service><Name>WMS</Name></Service><Capability>"
			+ "<Layer><Title>Cadastre</Title><CRS>EPSG:4326</CRS><Layer><Name>parcels</Name><Title>Parcels</Title></Layer></Layer></Capability></WMS_Capabilities>";

		/// <summary>A WMS server on this machine answering every request with the capabilities.</summary>
		static string ServeCapabilities()
		{
			var listener = new System.Net.HttpListener();
			int port = 0;
			for (bool started = false; !started; )
			{
				port = Random.Shared.Next(20000, 60000);
				listener = new System.Net.HttpListener();
				listener.Prefixes.Add($"http://127.0.0.1:{port}/");
				try { listener.Start(); started = true; }
				catch (System.Net.HttpListenerException) { }
			}
			new Thread(() =>
			{
				while (true)
				{
					var context = listener.GetContext();
					var bytes = System.Text.Encoding.UTF8.GetBytes(Capabilities);
					context.Response.OutputStream.Write(bytes, 0, bytes.Length);
					context.Response.Close();
				}
			}) { IsBackground = true }.Start();
			return $"http://127.0.0.1:{port}/wms";
		}

		[Fact]
		public void WebMapServerIsAddedRenamedAndDeletedAndItsLayerAddedOnce() => AppProcess.Run(typeof(LayerJobTests), nameof(WebMapServiceBody));

		public static void WebMapServiceBody()
		{
			var app = OpenProject();
			var servers = (WebMapServerSettings)app.SystemSettings.Get(WebMapServerSettings.Name);
			AddData(ALRINOR.Zeno.ZenoMobile.Strings.WebMapService);
			var management = Screen<WmsManagementViewModel>();
			management.AddServiceCommand.Execute(null);
			var connection = Dialog<WmsConnectionViewModel>();
			connection.Name = "Cadastre";
			connection.Url = ServeCapabilities();
			connection.Apply.Execute(null);
			Assert.Contains("Cadastre", servers.List);

			// connecting lists the server's layers by title and name; a tap on one adds it to the map, a tap again adds nothing
			var list = Screen<WmsLayerListViewModel>();
			Assert.True(Shows(Row("Parcels"), "parcels"));
			TapRow("Parcels");
			Assert.True(SpinWait.SpinUntil(() => LayerNames(app.Map).Contains("Parcels"), 10000));
			// the services screen closes once a layer is added: opened again, it lists the server with its address
			AddData(ALRINOR.Zeno.ZenoMobile.Strings.WebMapService);
			management = Screen<WmsManagementViewModel>();
			WmsItemViewModel server = management.WebMapServers.Single(s => s.Name == "Cadastre");
			Assert.True(Shows(Row("Cadastre"), server.Description));
			TapRow("Cadastre");
			AppProcess.WaitFor(() => Screen<WmsLayerListViewModel>() != list);
			// held, the layer is ticked in the selection bar; held again, the same bar stays; a tap unticks it and ends the bar
			TapRow("Parcels", hold: true);
			Assert.True(Ticked("Parcels"));
			ActionMode selection = ActionMode.Current;
			Assert.NotNull(selection);
			TapRow("Parcels", hold: true);
			Assert.Same(selection, ActionMode.Current);
			TapRow("Parcels");
			Assert.False(Ticked("Parcels"));
			Assert.Null(ActionMode.Current);
			TapRow("Parcels");
			new Android.App.Instrumentation().WaitForIdleSync();
			Assert.Single(LayerNames(app.Map), "Parcels");
			AddData(ALRINOR.Zeno.ZenoMobile.Strings.WebMapService);
			management = Screen<WmsManagementViewModel>();
			server = management.WebMapServers.Single(s => s.Name == "Cadastre");

			TapRow("Cadastre", hold: true);
			Assert.True(Ticked("Cadastre"));
			management.RenameServiceCommand.Execute(null);
			var rename = Dialog<WmsServerNameEditViewModel>();
			rename.Name = "Land";
			rename.OkCancelMenubarViewModel.Apply.Execute(null);
			Assert.Contains("Land", servers.List);
			Assert.DoesNotContain("Cadastre", servers.List);

			TapRow("Land", hold: true);
			management.DeleteServiceCommand.Execute(null);
			Dialog<ConfirmationDialogViewModel>().Apply.Execute(null);
			Assert.DoesNotContain("Land", servers.List);
			Assert.DoesNotContain(server, management.WebMapServers);
		}
	}
}
