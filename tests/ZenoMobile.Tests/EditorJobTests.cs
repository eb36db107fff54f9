using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.Widget;
using ALRINOR.Zeno;
using ALRINOR.Zeno.DataSources;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Map;
using ALRINOR.Zeno.Measuring;
using ALRINOR.Zeno.SpatialReferences;
using ALRINOR.Zeno.SurveyEngines;
using ALRINOR.Zeno.ZenoMobile;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Platform;
using Xunit;
using static ZenoMobile.Tests.AttributeScreensTests;

namespace ZenoMobile.Tests
{
	public class EditorJobTests
	{
		// past the licence gate: open the default project as the project list does
		static IZenoMobileApplication OpenProject()
		{
			var app = (IZenoMobileApplication)ZenoApp.GetInstance();
			app.Project = ((IProjectManagement)app).Projects.First();
			return app;
		}

		// a shapefile layer in the project, as FeatureClassCreationViewModel makes it
		internal static IFeatureLayer AddLayer(IZenoMobileApplication app, string name, alrinorGeometryType type, params IField[] fields)
		{
			IGeometryDefinition geoDef = new GeometryDefinitionClass();
			geoDef.GeometryType = type;
			geoDef.HasZ = true;
			geoDef.SpatialReference = app.Project.SpatialReference;
			IFields flds = new FieldsClass();
			foreach (IField field in fields)
				flds.AddField(field);
			var workspace = (IFeatureWorkspace)((IWorkspaceFactory)new ShapefileWorkspaceFactoryClass()).OpenWorkspace(app.Project.GetPath(ProjectPathType.Root), null);
			var layer = (ILayer)new ShapefileLayerClass();
			((IFeatureLayer)layer).FeatureClass = workspace.CreateFeatureClass(name, geoDef, flds);
			layer.Name = name;
			app.Map.AddLayer(layer);
			return (IFeatureLayer)layer;
		}

		static IPoint Point(IZenoMobileApplication app, double x, double y)
		{
			IPoint pt = new PointClass();
			pt.SpatialReference = app.Map.SpatialReference;
			pt.SetCoordinates(alrinorPointType.alrinorPointTypeGeographic, x, y);
			return pt;
		}

		internal static IField Field(string name, alrinorFieldType type)
		{
			IField field = new FieldClass();
			field.Name = name;
			field.Type = type;
			if (type == alrinorFieldType.alrinorFieldTypeString)
				field.Length = 20;
			return field;
		}

		// a stored point feature with the given field values
		internal static IFeatureObject AddFeature(IZenoMobileApplication app, IFeatureLayer layer, double x, double y, params (string, object)[] values)
		{
			IFeatureObject feature = layer.FeatureClass.CreateFeature();
			feature.Shape = (IGeometry)Point(app, x, y);
			foreach (var (name, value) in values)
				feature.SetValue(feature.Table.Fields.GetFieldIndex(name), value);
			feature.Save();
			return feature;
		}

		internal static void OnMain(Action action)
		{
			var done = new ManualResetEventSlim();
			Exception error = null;
			new Android.OS.Handler(Android.OS.Looper.MainLooper).Post(() =>
			{
				try { action(); } catch (Exception e) { error = e; }
				done.Set();
			});
			Assert.True(done.Wait(20000));
			if (error != null)
				throw new Exception("on the main thread", error);
		}

		internal static void Until(Func<bool> condition)
		{
			bool met;
			for (int i = 0; !(met = condition()) && i < 100; i++)
				Thread.Sleep(50);
			Assert.True(met);
		}

		internal static readonly Android.App.Instrumentation Main = new Android.App.Instrumentation();

		internal static MapView Map => (MapView)((IZenoMobileApplication)ZenoApp.GetInstance()).Map;

		// one touch event of the given pointers (x, y pairs) on the map, as the screen delivers it
		internal static void Touch(Android.Views.MotionEventActions action, params float[] xy)
		{
			var ids = Enumerable.Range(0, xy.Length / 2).Select(i => new Android.Views.MotionEvent.PointerProperties { Id = i, ToolType = Android.Views.MotionEventToolType.Finger }).ToArray();
			var coords = Enumerable.Range(0, xy.Length / 2).Select(i => new Android.Views.MotionEvent.PointerCoords { X = xy[2 * i], Y = xy[2 * i + 1] }).ToArray();
			var e = Android.Views.MotionEvent.Obtain(0, 0, action, ids.Length, ids, coords, Android.Views.MetaKeyStates.None, 0, 1, 1, 0, 0, Android.Views.InputSourceType.Touchscreen, 0);
			Main.RunOnMainSync(() => Map.OnTouchEvent(e));
			Thread.Sleep(100);
		}

		// a tap, let stand until the double-tap timeout has passed
		internal static void Tap(float x, float y)
		{
			Touch(Android.Views.MotionEventActions.Down, x, y);
			Touch(Android.Views.MotionEventActions.Up, x, y);
			Thread.Sleep(Android.Views.ViewConfiguration.DoubleTapTimeout + 300);
		}

		// a press held past the long-press timeout, then dragged through the given places and lifted
		internal static void LongPress(float x, float y, params float[] path)
		{
			Touch(Android.Views.MotionEventActions.Down, x, y);
			Thread.Sleep(Android.Views.ViewConfiguration.LongPressTimeout + 500);
			for (int i = 0; i < path.Length; i += 2)
			{
				Touch(Android.Views.MotionEventActions.Move, x = path[i], y = path[i + 1]);
				Thread.Sleep(200);
			}
			Touch(Android.Views.MotionEventActions.Up, x, y);
			Thread.Sleep(500);
		}

		// the map centred on 8.5 E 47 N at 1:5000, as the user has panned it
		internal static MapView ShowMap(IZenoMobileApplication app)
		{
			Main.RunOnMainSync(() => Map.SetPositionEx(Point(app, 8.5, 47.0), 5000, 0));
			return Map;
		}

		// the map screen's button of the tool
		static ToolButtonCtrl Button(Guid tool)
		{
			ToolButtonCtrl button = null;
			IEnumerable<Android.Views.View> All(Android.Views.View v) => new[] { v }.Concat(v is Android.Views.ViewGroup g ? Enumerable.Range(0, g.ChildCount).SelectMany(i => All(g.GetChildAt(i))) : Enumerable.Empty<Android.Views.View>());
			Main.RunOnMainSync(() => button = All(((Android.App.Activity)((IZenoMobileApp)ZenoApp.GetInstance()).MapActivity).Window.DecorView).OfType<ToolButtonCtrl>().Single(b => b.Tool?.ID == tool));
			return button;
		}

		// the editor's errors in the app's log
		static IEnumerable<string> EditorErrors() =>
			System.IO.File.ReadAllLines(System.IO.Path.Combine(Environment.GetEnvironmentVariable("ZENO_DATA_ROOT"), "zenomobile.log")).Where(line => line.Contains("ERROR ALRINOR.Zeno.ZenoMobile.Editor"));

		static IFeatureClass Stored(IZenoMobileApplication app, string name) =>
			((IFeatureWorkspace)((IWorkspaceFactory)new ShapefileWorkspaceFactoryClass()).OpenWorkspace(app.Project.GetPath(ProjectPathType.Root), null)).OpenFeatureClass(name);

		static IFeatureLayer Layer(IZenoMobileApplication app, string name) =>
			(IFeatureLayer)Enumerable.Range(0, app.Map.NumLayers).Select(app.Map.GetLayer).Single(l => l.Name == name);

		// the layer's row tapped in the layer choice the editor shows (the single one, without a Professional licence); the layers offered
		static string[] ChooseLayer(string layer)
		{
			var list = Find<MvxListView>(Dialog<FeatureSingleSelectionView>());
			string[] names = null;
			Main.RunOnMainSync(() =>
			{
				names = Enumerable.Range(0, list.ChildCount).Select(i => All<TextView>(list.GetChildAt(i)).Last().Text).ToArray();
				int row = Array.IndexOf(names, layer);
				list.PerformItemClick(list.GetChildAt(row), row, row);
			});
			return names;
		}

		[Fact]
		public void TapsOfTheDigitizerStoreWellsAndARoad() => AppProcess.Run(typeof(EditorJobTests), nameof(DigitizeByTaps));

		public static void DigitizeByTaps()
		{
			var app = LayerJobTests.OpenProject();
			var editor = (Editor)app.Editor;
			LayerJobTests.CreateLayer("Wells", (int)alrinorGeometryType.alrinorGeometryPoint);
			LayerJobTests.CreateLayer("Road", (int)alrinorGeometryType.alrinorGeometryPolyline);
			MapView map = ShowMap(app);

			// the toolbar's Digitize button switches to the digitizer and shows it pressed
			ToolButtonCtrl digitize = Button(ALRINOR.Zeno.ZenoMobile.Tools.DigitizePoints.GUID);
			ISurveySystem before = app.SurveySystem;
			Main.RunOnMainSync(() => digitize.PerformClick());
			Assert.True(digitize.Selected && digitize.Enabled);
			Assert.Same(((ISurveySystemContainer)app).GetSurveySystemByClsid(DigitizerSystem.Clsid), app.SurveySystem);

			// a tap on the map reaches the editor, whose position is refused without a ZenoMobile licence
			Tap(300, 400);
			string refused = string.Format(ALRINOR.Zeno.AppCore.Strings.LicenseNotValidMsg, ALRINOR.Zeno.AppCore.AppUtilities.ToUiString(app.Product));
			Until(() => Toast.Shown.Contains(refused));
			Assert.Null(Stored(app, "Wells").Search(null, false).NextFeature());
			// a press held without moving leaves nothing to track and ends without an error (the refusal is one)
			int refusal = EditorErrors().Count();
			LongPress(250, 300);
			Assert.Equal(refusal, EditorErrors().Count());

			// past the licence check: each tapped place goes into the feature of the node
			void Add(string layer, params float[] xy)
			{
				var node = new Editor.FeatureNode(editor, new Editor.FeatureItem(editor, (ILayer)Layer(app, layer)));
				for (int i = 0; i < xy.Length; i += 2)
					node.AddPosition(map.ToMapPoint((int)xy[i], (int)xy[i + 1]), 0);
			}
			Add("Wells", 300, 400);
			Add("Wells", 350, 420);
			Add("Road", 100, 100, 200, 150, 300, 100);
			IPoint expected = map.ToMapPoint(350, 420);
			IFeatureCursor wells = Stored(app, "Wells").Search(null, false);
			wells.NextFeature();
			var well = (IPoint)wells.NextFeature().Shape;
			Assert.Equal(expected.X, well.X, 9);
			Assert.Equal(expected.Y, well.Y, 9);
			var road = (IPointCollection)Stored(app, "Road").Search(null, false).NextFeature().Shape;
			Assert.Equal(3, road.NumPoints);
			Assert.Equal(map.ToMapPoint(300, 100).X, road.get_Point(2).X, 9);
			Assert.Equal(map.ToMapPoint(200, 150).Y, road.get_Point(1).Y, 9);

			// pressed again: back to the system before, the button shows it enabled again
			Main.RunOnMainSync(() => digitize.PerformClick());
			Assert.True(!digitize.Selected && digitize.Enabled);
			Assert.Same(before, app.SurveySystem);
		}

		[Fact]
		public void LongPressSetsAPinThatStaysAndTakesTheChosenClass() => AppProcess.Run(typeof(EditorJobTests), nameof(PinAndChoose));

		public static void PinAndChoose()
		{
			var app = LayerJobTests.OpenProject();
			var editor = (Editor)app.Editor;
			LayerJobTests.CreateLayer("Wells", (int)alrinorGeometryType.alrinorGeometryPoint);
			LayerJobTests.CreateLayer("Road", (int)alrinorGeometryType.alrinorGeometryPolyline);
			MapView map = ShowMap(app);

			// a long press on an empty spot sets the pin there; it stays once the finger lifts
			IPoint under = map.ToMapPoint(300, 400);
			LongPress(300, 400);
			Until(() => editor.ActivePosition != null);
			Thread.Sleep(500);
			Assert.Equal(under.X, editor.ActivePosition.X, 9);
			Assert.Equal(under.Y, editor.ActivePosition.Y, 9);
			Assert.Empty(editor.ActiveFeatures);
			Assert.Empty(EditorErrors());

			// the editor offers the map's feature classes for the pin; the one tapped gets a feature there
			OnMain(() => editor.SelectActiveFeature());
			Assert.Equal(new[] { "Road", "Wells" }, ChooseLayer("Wells").OrderBy(n => n));
			Until(() => editor.ActiveFeatures.Any());
			Assert.Equal("Wells", ((IDataset)editor.ActiveFeatures.Single().ObjectClass).Name);
			var stored = (IPoint)Stored(app, "Wells").Search(null, false).NextFeature().Shape;
			Assert.Equal(under.Y, stored.Y, 9);
		}

		[Fact]
		public void DraggedVertexIsStoredWhereItWasDropped() => AppProcess.Run(typeof(EditorJobTests), nameof(DragVertex));

		public static void DragVertex()
		{
			var app = LayerJobTests.OpenProject();
			var editor = (Editor)app.Editor;
			LayerJobTests.CreateLayer("Road", (int)alrinorGeometryType.alrinorGeometryPolyline);
			MapView map = ShowMap(app);
			var node = new Editor.FeatureNode(editor, new Editor.FeatureItem(editor, (ILayer)Layer(app, "Road")));
			foreach (int x in new[] { 100, 200, 300 })
				node.AddPosition(map.ToMapPoint(x, 400), 0);
			IFeatureObject line = Stored(app, "Road").Search(null, false).NextFeature();
			OnMain(() => editor.ActivateFeature(line, map.ToMapPoint(300, 400), false));
			Until(() => editor.ActiveFeatures.Any());
			Main.RunOnMainSync(() => Button(ALRINOR.Zeno.ZenoMobile.Tools.DigitizePoints.GUID).PerformClick());

			// the active end vertex held just below its pin and dragged: it follows above the finger (60 dp) and stays there
			float lift = 60 * Android.Content.Res.Resources.System.DisplayMetrics.Density;
			LongPress(300, 405, 300, 450, 310, 480, 320, 500 + lift, 320, 500 + lift);
			IPoint dropped = map.ToMapPoint(320, 500);
			var road = (IPointCollection)Stored(app, "Road").Search(null, false).NextFeature().Shape;
			Assert.Equal(3, road.NumPoints);
			Assert.Equal(dropped.X, road.get_Point(2).X, 6);
			Assert.Equal(dropped.Y, road.get_Point(2).Y, 6);
			Assert.Equal(map.ToMapPoint(200, 400).X, road.get_Point(1).X, 9);
			Assert.Empty(EditorErrors());
		}

		[Fact]
		public void EditingAttributesFromTheRingMenuStoresTextNumberAndDate() => AppProcess.Run(typeof(EditorJobTests), nameof(EditAttributes));

		public static void EditAttributes()
		{
			var app = LayerJobTests.OpenProject();
			var editor = (Editor)app.Editor;
			MapView map = ShowMap(app);
			IField depth = Field("Depth", alrinorFieldType.alrinorFieldTypeDouble);
			depth.Unit = new ScalarReferenceFactoryClass().GetScalarReferenceByType((int)alrinorScalarReferenceType.alrinorUnitInternationalFeet);
			IFeatureLayer wells = AddLayer(app, "Wells", alrinorGeometryType.alrinorGeometryPoint, Field("Owner", alrinorFieldType.alrinorFieldTypeString), depth, Field("Drilled", alrinorFieldType.alrinorFieldTypeDate));
			IPoint at = map.ToMapPoint(300, 400);
			IFeatureObject well = AddFeature(app, wells, at.X, at.Y, ("Owner", "Town"), ("Depth", 10.0));
			OnMain(() => editor.ActivateFeature(well, at, false));
			Until(() => editor.ActiveFeatures.Any());

			// the ring menu of the well's pin opens its attributes, the depth in the user's metres
			Tap(300, 400);
			Until(() => OverTheMap<ContextMenuView>(app).Any());
			OnMain(() => OverTheMap<ContextMenuView>(app).Single().MenuItems.Single(i => i.Text == ALRINOR.Zeno.ZenoMobile.Strings.MenuEditAttributes).OnClick());
			LayerJobTests.Screen<EditAttributesViewModel>();
			Android.Views.View screen = Android.App.Activity.CurrentActivity.Window.DecorView;
			MvxFrameControl Row<T>() => All<MvxFrameControl>(screen).Single(r => r.DataContext is T);
			MvxFrameControl ownerRow = Row<TextAttributeViewModel>();
			EditText owner = Find<EditText>(ownerRow), depthField = Find<EditText>(Row<NumberAttributeViewModel>());
			Button ok = All<Button>(screen).Reverse().Skip(1).First();
			Assert.Equal(3.048, double.Parse(depthField.Text), 6);

			// the date and the time taken in their dialogs
			Button[] take = All<Button>(Row<DateTimeAttributeViewModel>()).ToArray();
			Main.RunOnMainSync(() => take[0].PerformClick());
			Android.Views.View dialog = Dialog<DatePickerDialogView>();
			Main.RunOnMainSync(() =>
			{
				Find<MvxDatePicker>(dialog).Value = new DateTime(2026, 6, 1);
				All<Button>(dialog).First().PerformClick();
			});
			Main.RunOnMainSync(() => take[1].PerformClick());
			dialog = Dialog<TimePickerDialogView>();
			Main.RunOnMainSync(() =>
			{
				Find<MvxTimePicker>(dialog).Value = new TimeSpan(14, 30, 0);
				All<Button>(dialog).First().PerformClick();
			});
			Main.WaitForIdleSync();
			Assert.Contains(new DateTime(2026, 6, 1, 14, 30, 0).ToString(), All<TextView>(Row<DateTimeAttributeViewModel>()).Select(t => t.Text));

			// an owner longer than the field takes is refused with its message: nothing is stored, the screen stays
			Main.RunOnMainSync(() =>
			{
				owner.Text = new string('x', 21);
				depthField.Text = "6.096";
				ok.PerformClick();
			});
			TextView refusal = All<TextView>(ownerRow).Last();
			Assert.Equal(Android.Views.ViewStates.Visible, refusal.Visibility);
			Assert.Equal(((TextAttributeViewModel)ownerRow.DataContext).ValidationMessage, refusal.Text);
			Assert.Equal("Town", wells.FeatureClass.GetFeature(well.ObjId).GetValue(well.Table.Fields.GetFieldIndex("Owner")));

			// a valid owner: all three are stored, the depth in the field's feet
			Main.RunOnMainSync(() => owner.Text = "Farm");
			Main.RunOnMainSync(() => ok.PerformClick());
			IFeatureObject stored = Stored(app, "Wells").Search(null, false).NextFeature();
			Assert.Equal("Farm", stored.GetValue(stored.Table.Fields.GetFieldIndex("Owner")));
			Assert.Equal(20.0, Convert.ToDouble(stored.GetValue(stored.Table.Fields.GetFieldIndex("Depth"))), 6);
			Assert.Equal(new DateTime(2026, 6, 1, 14, 30, 0), Convert.ToDateTime(stored.GetValue(stored.Table.Fields.GetFieldIndex("Drilled"))));
		}

		[Fact]
		public void CoordinatesTypedForAPinOrAVertexMoveItOrAreRefused() => AppProcess.Run(typeof(EditorJobTests), nameof(EnterCoordinates));

		public static void EnterCoordinates()
		{
			var app = LayerJobTests.OpenProject();
			var editor = (Editor)app.Editor;
			// a project on the UTM grid (zone 32 N)
			var factory = new SpatialReferenceFactoryClass();
			IProjection prj = factory.CreateProjection((int)alrinorProjectionType.alrinorUTMProjection);
			((IUTMProjection)prj).ZoneNumber = 32;
			((IUTMProjection)prj).Hemisphere = alrinorHemisphere.alrinorNorthernHemisphere;
			ISpatialReference utm = factory.CreateProjectedCoordinateSystem("WGS 84 / UTM zone 32N", prj,
				(IGeographicCoordinateSystem)factory.CreateGeographicCoordinateSystem("WGS 1984", factory.GetDatumByType(6326)));
			app.Project = ((IProjectManagement)app).CreateProject("Grid", ALRINOR.SystemUtilities.StorageType.Internal, utm, null);
			ShowMap(app);
			LongPress(300, 400);
			Until(() => editor.ActivePosition != null);
			IPoint pin = editor.ActivePosition;

			// a tap on the empty pin shows its grid coordinates
			Tap(300, 400);
			EditText[] fields = CoordinateFields(out Button ok);
			Assert.Equal(pin.X, double.Parse(fields[8].Text), 3);
			Assert.Equal(pin.Y, double.Parse(fields[9].Text), 3);

			// typed as latitude and longitude: OK takes none beyond the pole; a valid one moves the pin there
			Main.RunOnMainSync(() =>
			{
				Find<CheckBox>(Dialog<EnterCoordinatesDialog>()).PerformClick();
				fields[0].Text = "95";
				ok.PerformClick();
			});
			Assert.Equal(pin.X, editor.ActivePosition.X, 9);
			Main.RunOnMainSync(() =>
			{
				foreach (var (field, value) in new[] { (0, "46"), (1, "0"), (2, "0"), (4, "9"), (5, "0"), (6, "0") })
					fields[field].Text = value;
			});
			Main.WaitForIdleSync();
			Main.RunOnMainSync(() => ok.PerformClick());
			Until(() => Math.Abs(editor.ActivePosition.X - 500000) < 1e-3);
			Assert.InRange(editor.ActivePosition.Y, 5090000, 5100000);

			// while digitizing, the accuracy entry of a line's active vertex shows its coordinates and updates them
			LayerJobTests.CreateLayer("Road", (int)alrinorGeometryType.alrinorGeometryPolyline);
			MapView map = ShowMap(app);
			var node = new Editor.FeatureNode(editor, new Editor.FeatureItem(editor, (ILayer)Layer(app, "Road")));
			node.AddPosition(map.ToMapPoint(200, 400), 0);
			node.AddPosition(map.ToMapPoint(300, 400), 0);
			IFeatureObject line = Stored(app, "Road").Search(null, false).NextFeature();
			IPoint end = map.ToMapPoint(300, 400);
			OnMain(() => editor.ActivateFeature(line, end, false));
			Until(() => editor.ActiveFeatures.Any());
			Main.RunOnMainSync(() => Button(ALRINOR.Zeno.ZenoMobile.Tools.DigitizePoints.GUID).PerformClick());
			Tap(300, 400);
			Until(() => OverTheMap<ContextMenuView>(app).Any());
			OnMain(() => OverTheMap<ContextMenuView>(app).Single().MenuItems.Last().OnClick());
			fields = CoordinateFields(out ok);
			Assert.Equal(end.X, double.Parse(fields[8].Text), 3);
			Main.RunOnMainSync(() => fields[8].Text = (end.X + 10).ToString("R"));
			Main.WaitForIdleSync();
			Main.RunOnMainSync(() => ok.PerformClick());
			Until(() => Math.Abs(((IPointCollection)Stored(app, "Road").Search(null, false).NextFeature().Shape).get_Point(1).X - (end.X + 10)) < 1e-6);

			// the point info of the moved vertex lists its grid and geographic coordinates
			var info = new PointInfoViewModel { FeatureItem = new Editor.FeatureItem(editor, (ILayer)Layer(app, "Road"), Stored(app, "Road").Search(null, false).NextFeature()) { ActiveIndex = 1 } };
			OnMain(() => ALRINOR.Zeno.Framework.MvxExtensions.ShowDialogViewModel(null, info));
			// its rows are filled after the dialog shows
			Android.Views.View infoView = Dialog<PointInfoView>();
			string[] shown = null;
			AppProcess.WaitOnMain(() => (shown = All<TextView>(infoView).Select(t => t.Text).ToArray()).Contains((end.X + 10).ToString("F3")));
			Assert.Contains(ALRINOR.Zeno.ZenoMobile.Strings.Latitude + ":", shown);
		}

		// the fields of the coordinate dialog shown: latitude and longitude (degrees, minutes, seconds, hemisphere), grid X and Y, height; and its OK button
		static EditText[] CoordinateFields(out Button ok)
		{
			Android.Views.View dialog = Dialog<EnterCoordinatesDialog>();
			ok = All<Button>(dialog).Where(b => !(b is CompoundButton)).First();
			return All<EditText>(dialog).ToArray();
		}

		[Fact]
		public void DoubleTapOnThePinChoosesHowPositionsAreUsed() => AppProcess.Run(typeof(EditorJobTests), nameof(ChoosePositionUsage));

		public static void ChoosePositionUsage()
		{
			var app = LayerJobTests.OpenProject();
			var editor = (Editor)app.Editor;
			var settings = (PositionSettings)app.SystemSettings.Get(PositionSettings.Name);
			ShowMap(app);
			LongPress(300, 400);
			Until(() => editor.ActivePosition != null);

			// a double tap on the active pin offers storing, resetting and verifying positions
			Touch(Android.Views.MotionEventActions.Down, 300, 400);
			Touch(Android.Views.MotionEventActions.Up, 300, 400);
			Touch(Android.Views.MotionEventActions.Down, 300, 400);
			Touch(Android.Views.MotionEventActions.Up, 300, 400);
			var dialog = LayerJobTests.Dialog<PositionUsageTypeDialogViewModel>();
			Assert.Equal(PositionUsageType.NewPosition, dialog.SelectedType.Value);
			Assert.Equal(new[] { PositionUsageType.NewPosition, PositionUsageType.ResetPosition, PositionUsageType.VerifyPosition }, dialog.UsageTypes.Select(t => t.Value));
			Assert.DoesNotContain("not defined", dialog.UsageTypes.Select(t => t.ToString()));

			dialog.SelectedType = dialog.UsageTypes[2];
			OnMain(() => dialog.Cancel.Execute(null));
			Assert.Equal(PositionUsageType.NewPosition, settings.PositionUsage);
			OnMain(() => dialog.Apply.Execute(null));
			Assert.Equal(PositionUsageType.VerifyPosition, ((IFeatureEditor)app.Editor).PositionUsageType);
		}

		[Fact]
		public void StakeoutMeasuresToTheTypedTargetAndTheActiveLine() => AppProcess.Run(typeof(EditorJobTests), nameof(Stakeout));

		public static void Stakeout()
		{
			var app = OpenProject();
			var editor = (Editor)app.Editor;
			// past the Stakeout licence check: the map screen adds the Stakeout tab, the user turns to it
			var screen = (MapActivity)((IZenoMobileApp)app).MapActivity;
			var tabs = screen.FindViewById<ALRINOR.Zeno.UIControls.TabHostControl>(ALRINOR.Zeno.ZenoMobile.Resource.Id.ContextSpecificView);
			OnMain(() => typeof(MapActivity).GetMethod("AddStakeOutTab", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(screen, new object[] { ProductType.Stakeout }));
			Until(() => tabs.FindViewWithTag(ALRINOR.Zeno.ZenoMobile.Strings.ContextViewNavigationTitle) != null);
			OnMain(() => tabs.CurrentTab = tabs.TabWidget.TabCount - 1);
			var nav = (NavigationViewModel)((MvvmCross.Droid.FullFragging.Views.MvxActivity)tabs.CurrentView.Context).ViewModel;
			Until(() => nav.IsVisible());

			// the tab's read-outs: side offset, distance ahead, height difference, each after its label; the line mode's mark; Insert point
			TextView[] readOuts = All<TextView>(tabs.CurrentView).ToArray();
			Assert.Equal(Android.Views.ViewStates.Gone, readOuts[6].Visibility);
			double ReadOut(int i)
			{
				Main.WaitForIdleSync();
				return double.Parse(readOuts[i].Text.Split(' ')[0]);
			}

			// "insert point": the typed coordinates become the active pin, the tab's target
			Main.RunOnMainSync(() => readOuts.OfType<Button>().Single().PerformClick());
			EditText[] fields = CoordinateFields(out Button ok);
			Main.RunOnMainSync(() =>
			{
				foreach (var (field, value) in new[] { (4, "8"), (7, "E"), (0, "47"), (3, "N") })
					fields[field].Text = value;
				ok.PerformClick();
			});
			Until(() => nav.Target != null);
			Assert.Equal(47.0, nav.Target.Y, 9);

			// standing 0.001 deg south of it, facing north
			Thread.Sleep(50);
			nav.CurrentPosition = Point(app, 8.0, 46.999);
			Assert.Equal(ALRINOR.Zeno.ZenoMobile.Strings.Latitude, readOuts[2].Text);
			Assert.Equal(111.2, ReadOut(3), 1);
			Assert.Equal(0.0, ReadOut(1), 6);
			// the compass turns the user east: the target is now off to the side
			Thread.Sleep(50);
			nav.Azimuth = Math.PI / 2;
			Assert.Equal(0.0, ReadOut(3), 6);
			Assert.Equal(111.2, Math.Abs(ReadOut(1)), 1);

			// an active east-west line: the tab measures to the nearest point along it
			IFeatureLayer road = AddLayer(app, "Road", alrinorGeometryType.alrinorGeometryPolyline);
			var node = new Editor.FeatureNode(editor, new Editor.FeatureItem(editor, (ILayer)road));
			node.AddPosition(Point(app, 8.0, 47.0), 0);
			node.AddPosition(Point(app, 8.002, 47.0), 0);
			IFeatureObject line = road.FeatureClass.Search(null, false).NextFeature();
			OnMain(() => editor.ActivateFeature(line, Point(app, 8.0, 47.0), false));
			Until(() => nav.LineModeEnabled);
			Main.WaitForIdleSync();
			Assert.Equal(Android.Views.ViewStates.Visible, readOuts[6].Visibility);
			Thread.Sleep(50);
			nav.Azimuth = 0;
			Thread.Sleep(50);
			nav.CurrentPosition = Point(app, 8.001, 46.999);
			Assert.Equal(NavigationViewModel.Direction.ToLine, nav.WalkingDirection);
			Assert.Equal(8.001, nav.PerpendicularPoint.X, 9);
			Assert.Equal(47.0, nav.PerpendicularPoint.Y, 9);
			Assert.Equal(111.2, ReadOut(3), 1);

			// the map page closed and opened again: the old page's tab no longer follows the editor's pin
			OnMain(() => screen.Finish());
			Until(() => ((IZenoMobileApp)app).MapActivity == null);
			OnMain(() => ALRINOR.Zeno.Framework.MvxExtensions.ShowViewModel<MapActivityViewModel>(null));
			Until(() => app.Map != null);
			app.Project = ((IProjectManagement)app).Projects.First();
			Main.WaitForIdleSync();
			// the editor reloads its pins on a pool thread after the project is set, which may undo a pin set meanwhile: set until it holds
			AppProcess.WaitFor(() => { OnMain(() => editor.ActivatePosition(Point(app, 8.5, 47.5), false)); return Math.Abs((editor.ActivePosition?.Y ?? 0) - 47.5) < 1e-6; });
			Assert.NotEqual(47.5, nav.Target?.Y ?? 0, 6);
		}
	
		[Fact]
		public void CompassCalibrationClosesOnceTheCompassIsAccurate() => AppProcess.Run(typeof(EditorJobTests), nameof(CalibrateCompass));

		public static void CalibrateCompass()
		{
			var compass = Mvx.Resolve<ICompass>();
			var headings = new System.Collections.Concurrent.ConcurrentQueue<double>();
			((ISensorEvents)compass).OnValueChanged += (accuracy, value) => headings.Enqueue(value);
			var calibration = new CompassCalibrationInfoViewModel();
			bool closed = false, cancelled = false;
			calibration.OnClose += (sender, e) => closed = true;
			calibration.OnCancel += (sender, e) => cancelled = true;
			// the compass has no accuracy yet: the calibration starts; its Cancel button stops it, and it starts again
			OnMain(() => calibration.Show());
			SensorJobTests.Press(AttributeScreensTests.Dialog<CompassCalibrationInfoView>(), ALRINOR.Zeno.AppCore.Strings.Cancel);
			Assert.True(cancelled && closed);
			closed = false;
			OnMain(() => calibration.Show());

			// the sensors report through the compass service, as Android calls it
			var connection = new SensorServiceConnection(null);
			Android.App.Application.Context.BindService(new Android.Content.Intent(Android.App.Application.Context, typeof(CompassService)), connection, Android.Content.Bind.AutoCreate);
			Until(() => connection.Binder != null);
			var service = (CompassService)connection.Binder.Service;
			var sensors = (Android.Hardware.SensorManager)Android.App.Application.Context.GetSystemService(Android.Content.Context.SensorService);
			Android.Hardware.Sensor gravity = sensors.GetDefaultSensor(Android.Hardware.SensorType.Accelerometer), magnet = sensors.GetDefaultSensor(Android.Hardware.SensorType.MagneticField);
			// the device lies flat, the field points to the given heading
			void Report(Android.Hardware.SensorStatus status, double heading = 0)
			{
				service.OnSensorChanged(new Android.Hardware.SensorEvent(gravity, status, new[] { 0f, 0f, 9.81f }));
				service.OnSensorChanged(new Android.Hardware.SensorEvent(magnet, status, new[] { (float)(-30 * Math.Sin(heading)), (float)(30 * Math.Cos(heading)), -40f }));
			}

			service.OnAccuracyChanged(magnet, Android.Hardware.SensorStatus.Unreliable);
			Report(Android.Hardware.SensorStatus.Unreliable);
			Assert.False(closed);
			Assert.Equal(SensorAccuracy.Unreliable, compass.Accuracy);
			Assert.True(double.IsNaN(headings.Last()));

			service.OnAccuracyChanged(magnet, Android.Hardware.SensorStatus.AccuracyHigh);
			Assert.True(closed);
			Report(Android.Hardware.SensorStatus.AccuracyHigh);
			Assert.Equal(0.0, headings.Last(), 6);
			// the heading is the circular mean of the last ten: just east and west of south average to south
			for (int i = 0; i < 5; i++)
			{
				Report(Android.Hardware.SensorStatus.AccuracyHigh, Math.PI * 179 / 180);
				Report(Android.Hardware.SensorStatus.AccuracyHigh, -Math.PI * 179 / 180);
			}
			Assert.Equal(Math.PI, Math.Abs(headings.Last()), 4);
		}
	
		[Fact]
		public void MeasuringStoresTheReceiversFixAndNothingWithoutOne() => AppProcess.Run(typeof(EditorJobTests), nameof(MeasureAPoint));

		public static void MeasureAPoint()
		{
			var app = OpenProject();
			IFeatureLayer wells = AddLayer(app, "Wells", alrinorGeometryType.alrinorGeometryPoint);
			ITool measure = app.ToolBars.Select(bar => bar.FindTool(ALRINOR.Zeno.ZenoMobile.Tools.MeasureGPSPosition.GUID)).First(t => t != null);
			OnMain(measure.Execute);
			Until(() => Toast.Shown.Contains(ALRINOR.Zeno.SurveySystems.Strings.MsgFailedToMeasurePoint + "\r\n" + ALRINOR.Zeno.SurveySystems.Strings.NoPosition));
			Assert.Null(wells.FeatureClass.Search(null, false).NextFeature());
			Assert.Empty(((IFeatureEditor)app.Editor).ActiveFeatures);

			// with the receiver's fix the survey system stores a survey point and hands the fix to
			// the editor, which refuses it while the ZenoMobile licence is refused
			PtyReceiver receiver = GnssJobTests.ConnectReceiver();
			// measured once the raw-data logging that the connect starts is running, between two of
			// the receiver's whole-second epochs, so that the one-second occupation holds one of them
			AppProcess.WaitFor(() => ((ALRINOR.Zeno.GNSS.IGNSSRawDataLogging)ALRINOR.Zeno.GNSS.GNSSSurveyEngine.GetInstance()).IsLogging());
			Thread.Sleep(1300 - DateTime.UtcNow.Millisecond);
			HandedPositions handed = HandedPositions.Watch(app);
			string refused = string.Format(ALRINOR.Zeno.AppCore.Strings.LicenseNotValidMsg, ALRINOR.Zeno.AppCore.AppUtilities.ToUiString(app.Product));
			int refusals = Toast.Shown.Count(text => text == refused);
			OnMain(measure.Execute);
			Until(() => Toast.Shown.Count(text => text == refused) > refusals);
			SDB_SurveyPoint point = app.Project.StorageSystem.Table<SDB_SurveyPoint>().Single();
			Assert.Equal(47.25, point.Latitude * 180 / Math.PI, 6);
			Assert.Equal(8.5, point.Longitude * 180 / Math.PI, 6);
			Assert.Null(wells.FeatureClass.Search(null, false).NextFeature());

			// past the licence check: the handed fix (WGS 1984) is stored as a point of "Wells" at its coordinates
			IPoint fix = handed.Points.Single();
			Assert.Equal(8.5, fix.X, 9);
			Assert.Equal(47.25, fix.Y, 9);
			handed.StorePast(app, "Wells");
			var well = (IPoint)Stored(app, "Wells").Search(null, false).NextFeature().Shape;
			Assert.Equal(fix.X, well.X, 9);
			Assert.Equal(fix.Y, well.Y, 9);
		}

		[Fact]
		public void StreamingHandsTheReceiversFixesToTheEditorAndDoesNotStartWithoutAFix() => AppProcess.Run(typeof(EditorJobTests), nameof(StreamFixes));

		public static void StreamFixes()
		{
			var app = OpenProject();
			((PositionSettings)app.SystemSettings.Get(PositionSettings.Name)).Streaming.IsActive = true;
			ITool measure = app.ToolBars.Select(bar => bar.FindTool(ALRINOR.Zeno.ZenoMobile.Tools.MeasureGPSPosition.GUID)).First(t => t != null);
			var states = new System.Collections.Concurrent.ConcurrentQueue<ToolState>();
			((IToolEvents)measure).OnStateChanged += states.Enqueue;
			OnMain(measure.Execute);
			Until(() => Toast.Shown.Contains(ALRINOR.Zeno.SurveySystems.Strings.MsgFailedToMeasurePoint + "\r\n" + ALRINOR.Zeno.SurveySystems.Strings.NoPosition));
			Assert.Equal(ToolState.Enabled, states.Single());
			Assert.False(((IFeatureEditor)app.Editor).IsInStreamingMode());

			// with the receiver's fix (carried east) the tool streams into the line chosen for it: the
			// first fix and each one after it go to the editor, which refuses them while the
			// ZenoMobile licence is refused
			AddLayer(app, "Track", alrinorGeometryType.alrinorGeometryPolyline);
			PtyReceiver receiver = GnssJobTests.ConnectReceiver();
			receiver.Walk = 0.0001;
			HandedPositions handed = HandedPositions.Watch(app);
			string refused = string.Format(ALRINOR.Zeno.AppCore.Strings.LicenseNotValidMsg, ALRINOR.Zeno.AppCore.AppUtilities.ToUiString(app.Product));
			int refusals = Toast.Shown.Count(text => text == refused);
			OnMain(measure.Execute);
			ChooseLayer("Track");
			Until(() => ((IFeatureEditor)app.Editor).IsInStreamingMode() && states.Last() == ToolState.Pressed);
			Until(() => Toast.Shown.Count(text => text == refused) > refusals + 2);
			OnMain(measure.Execute);
			Until(() => !((IFeatureEditor)app.Editor).IsInStreamingMode() && states.Last() == ToolState.Enabled);

			// the start and the streamed fixes, one per interval of the receiver's position log: each
			// a newer one, further east than the one before
			IPoint[] fixes = handed.Points.ToArray();
			Assert.True(fixes.Length >= 3);
			for (int i = 1; i < fixes.Length; i++)
				Assert.True(fixes[i].X > fixes[i - 1].X);
			// past the licence check: they are the vertices of a line in "Track"
			handed.StorePast(app, "Track");
			var track = (IPointCollection)Stored(app, "Track").Search(null, false).NextFeature().Shape;
			Assert.Equal(fixes.Length, track.NumPoints);
			for (int i = 0; i < fixes.Length; i++)
			{
				Assert.Equal(fixes[i].X, track.get_Point(i).X, 9);
				Assert.Equal(fixes[i].Y, track.get_Point(i).Y, 9);
			}

			// a stream started and stopped while the digitizer is chosen: the digitizer stays chosen, its
			// button shows it pressed again, and a click on it goes back to the system before
			ToolButtonCtrl digitize = Button(ALRINOR.Zeno.ZenoMobile.Tools.DigitizePoints.GUID);
			ISurveySystem before = app.SurveySystem;
			Main.RunOnMainSync(() => digitize.PerformClick());
			OnMain(measure.Execute);
			ChooseLayer("Track");
			Until(() => ((IFeatureEditor)app.Editor).IsInStreamingMode() && !digitize.Enabled);
			OnMain(measure.Execute);
			Until(() => !((IFeatureEditor)app.Editor).IsInStreamingMode() && digitize.Enabled);
			Assert.True(digitize.Selected);
			Main.RunOnMainSync(() => digitize.PerformClick());
			Assert.True(!digitize.Selected && digitize.Enabled);
			Assert.Same(before, app.SurveySystem);
		}

		// the GNSS survey system's editor, keeping each position the survey system hands it on
		public class HandedPositions : System.Reflection.DispatchProxy
		{
			IFeatureEditor m_editor;
			public readonly System.Collections.Concurrent.ConcurrentQueue<IPoint> Points = new System.Collections.Concurrent.ConcurrentQueue<IPoint>();

			internal static HandedPositions Watch(IZenoMobileApplication app)
			{
				var gnss = ((ISurveySystemContainer)app).GetSurveySystemByClsid(ALRINOR.Zeno.GNSS.GNSSSurveySystem.Clsid);
				var field = typeof(ALRINOR.Zeno.GNSS.GNSSSurveySystem).GetField("m_editor", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
				IFeatureEditor proxy = Create<IFeatureEditor, HandedPositions>();
				((HandedPositions)proxy).m_editor = (IFeatureEditor)field.GetValue(gnss);
				field.SetValue(gnss, proxy);
				return (HandedPositions)proxy;
			}

			protected override object Invoke(System.Reflection.MethodInfo method, object[] args)
			{
				if (method.Name == nameof(IFeatureEditor.AddPosition) || method.Name == nameof(IFeatureEditor.StartStreaming))
					Points.Enqueue((IPoint)args[0]);
				return method.Invoke(m_editor, args);
			}

			// past the licence check, as Editor.AddPosition goes on with a new position: projected
			// onto the map and added to a node of the layer
			internal void StorePast(IZenoMobileApplication app, string layer)
			{
				var editor = (Editor)app.Editor;
				var node = new Editor.FeatureNode(editor, new Editor.FeatureItem(editor, (ILayer)Layer(app, layer)));
				foreach (IPoint pt in Points)
				{
					pt.Project(app.Map.SpatialReference, app.Map.DatumTransformation);
					node.AddPosition(pt, (pt as ALRINOR.Zeno.Survey.ISurveyPoint)?.Id ?? 0);
				}
			}
		}
	
		// a Bluetooth cable locator as the editor sees it: a device of the cable-locator system that reports readings
		sealed class Locator : IMeasurementDevice, IMeasurementDeviceEvents
		{
			public IReading[] Readings;
			public string Name { get; set; } = "Locator";
			public ALRINOR.Zeno.Ports.IVirtualPort Port { get; set; }
			public IMeasurementDeviceModel Model { get { return null; } }
			public IMeasurementDeviceDriver Driver { get { return null; } }
			public IMeasurementSystem MeasurementSystem { get { return MeasurementSystemCableDetectors.Instance; } }
			public void Connect() { }
			public void Disconnect() { }
			public bool IsConnected() { return true; }
			public void ClearValues() { Readings = null; }
			public IReading GetValue(string name) { return Readings?.FirstOrDefault(r => r.Definition.Name == name); }
			public IEnumerable<IReading> GetValues() { return Readings; }
			public void Send(params IReading[] readings) { Readings = readings.Length == 0 ? null : readings; OnValuesChanged(); }
			public event MeasurementDeviceEvents.OnConnectedHandler OnConnected;
			public event MeasurementDeviceEvents.OnDisconnectedHandler OnDisconnected;
			public event MeasurementDeviceEvents.OnValuesChangedHandler OnValuesChanged;
			public event MeasurementDeviceEvents.OnValueChangedHandler OnValueChanged;
		}

		static IReading Reading(string alias, object value)
		{
			return new MeasurementReading { Value = value, TimeStamp = DateTime.UtcNow, Definition = new MeasurementReadingDefinition { Name = alias, AliasName = alias, UsedAsAttribute = true } };
		}

		[Fact]
		public void LocatorReadingNoFieldTakesOrNoReadingIsRefusedWithAMessage() => AppProcess.Run(typeof(EditorJobTests), nameof(RecordLocatorReadings));

		public static void RecordLocatorReadings()
		{
			var app = OpenProject();
			IFeatureLayer cables = AddLayer(app, "Cables", alrinorGeometryType.alrinorGeometryPoint, Field("Depth", alrinorFieldType.alrinorFieldTypeDouble));
			IFeatureObject cable = AddFeature(app, cables, 8.5, 47.0);
			OnMain(() => ((Editor)app.Editor).ActivateFeature(cable, null, false));
			Until(() => ((IFeatureEditor)app.Editor).ActiveFeatures.Any());

			// the locator without auto-measure (a reading written onto the feature is CableLocatorTests' reading test):
			// a reading no field takes, or none at all, is refused with a message
			var locator = new Locator();
			var system = MeasurementSystemCableDetectors.Instance;
			system.MeasurePosition = false;
			system.Device = locator;
			system.Activate();
			locator.Send(Reading("Signal", 3));
			Assert.Equal(string.Format(ALRINOR.Zeno.ZenoMobile.Strings.MetaDataNotStoredMessage, "\"Signal\""), Toast.Shown.Last());
			locator.Send();
			Assert.Equal(string.Format(ALRINOR.Zeno.ZenoMobile.Strings.NoMetaDataReceivedMessage, "\"" + system.Name + ": Locator\""), Toast.Shown.Last());
		}
	
		// the views the app has put over the map screen
		internal static IEnumerable<T> OverTheMap<T>(IZenoMobileApplication app) where T : Android.Views.View
		{
			var parent = (Android.Views.ViewGroup)app.ActiveView;
			return Enumerable.Range(0, parent.ChildCount).Select(parent.GetChildAt).OfType<T>().Where(v => v.Visibility == Android.Views.ViewStates.Visible);
		}

		[Fact]
		public void TappedPinOpensTheRingMenuOrTheFeatureTag() => AppProcess.Run(typeof(EditorJobTests), nameof(FeatureContextMenu));

		public static void FeatureContextMenu()
		{
			var app = LayerJobTests.OpenProject();
			var editor = (Editor)app.Editor;
			LayerJobTests.CreateLayer("Road", (int)alrinorGeometryType.alrinorGeometryPolyline);
			LayerJobTests.CreateLayer("Wells", (int)alrinorGeometryType.alrinorGeometryPoint);
			MapView map = ShowMap(app);
			var node = new Editor.FeatureNode(editor, new Editor.FeatureItem(editor, (ILayer)Layer(app, "Road")));
			node.AddPosition(map.ToMapPoint(200, 400), 0);
			node.AddPosition(map.ToMapPoint(300, 400), 0);
			IFeatureObject line = Stored(app, "Road").Search(null, false).NextFeature();
			OnMain(() => editor.ActivateFeature(line, map.ToMapPoint(300, 400), false));
			Until(() => editor.ActiveFeatures.Any());

			// a tap on the pin of the one active line opens its ring menu over the map
			Tap(300, 400);
			Until(() => OverTheMap<ContextMenuView>(app).Any());
			var menu = OverTheMap<ContextMenuView>(app).Single();
			Assert.Equal(Android.Views.ViewGroup.LayoutParams.MatchParent, ((Android.Widget.RelativeLayout.LayoutParams)menu.LayoutParameters).Width);
			Assert.Contains(ALRINOR.Zeno.ZenoMobile.Strings.MenuDeletePoint, menu.MenuItems.Select(i => i.Text));

			// Finalize closes the line: it leaves the active set and stays stored
			OnMain(() => menu.MenuItems.Single(i => i.Text == ALRINOR.Zeno.ZenoMobile.Strings.MenuFinalizeFeature).OnClick());
			Until(() => !editor.ActiveFeatures.Any());
			Assert.Equal(2, ((IPointCollection)Stored(app, "Road").Search(null, false).NextFeature().Shape).NumPoints);

			// a well at the line's end: the pin holds both, and a tap shows their tag instead
			new Editor.FeatureNode(editor, new Editor.FeatureItem(editor, (ILayer)Layer(app, "Wells"))).AddPosition(map.ToMapPoint(300, 400), 0);
			OnMain(() => editor.ActivateFeature(line, map.ToMapPoint(300, 400), true));
			Until(() => editor.ActiveFeatures.Count() == 2);
			Tap(300, 400);
			Until(() => OverTheMap<FeatureTagView>(app).Any());
			var tag = OverTheMap<FeatureTagView>(app).Single();
			Assert.Equal(new[] { "Road", "Wells" }, Enumerable.Range(0, tag.Count).Select(i => tag[i].Name).OrderBy(n => n));

			// without a Professional licence the tag has no add button: its row raises nothing
			bool added = false;
			((IFeatureTagEvents)tag).OnAddItem += item => added = true;
			Assert.False(tag.IsAddButtonVisible());
			TapTag(tag, tag.Count);
			Assert.False(added);

			// the well's row closes the tag and opens the well's ring menu: its Delete point deletes the well, the line stays
			TapTag(tag, Enumerable.Range(0, tag.Count).Single(i => tag[i].Name == "Wells"));
			Until(() => !OverTheMap<FeatureTagView>(app).Any());
			OnMain(() => OverTheMap<ContextMenuView>(app).Single().MenuItems.Single(i => i.Text == ALRINOR.Zeno.ZenoMobile.Strings.MenuDeletePoint).OnClick());
			Until(() => Stored(app, "Wells").Search(null, false).NextFeature() == null);
			Assert.Equal(2, ((IPointCollection)Stored(app, "Road").Search(null, false).NextFeature().Shape).NumPoints);

			// two wells 30 dp apart: a long press between them offers both in the selector; the second row opens its well's ring menu
			float dp = map.Resources.DisplayMetrics.Density;
			foreach (IPoint p in new[] { 300 - 15 * dp, 300 + 15 * dp }.Select(x => map.ToMapPoint((int)x, 800)))
				AddFeature(app, Layer(app, "Wells"), p.X, p.Y);
			LongPress(300, 800);
			Until(() => OverTheMap<FeatureSelector>(app).Any());
			var selector = OverTheMap<FeatureSelector>(app).Single();
			Assert.Equal(2, selector.Count);
			TapTag(selector, 1);
			Until(() => OverTheMap<ContextMenuView>(app).SingleOrDefault()?.MenuItems.Any(i => i.Text == ALRINOR.Zeno.ZenoMobile.Strings.MenuDeleteFeature) == true);
			OnMain(() => OverTheMap<ContextMenuView>(app).Single().MenuItems.Single(i => i.Text == ALRINOR.Zeno.ZenoMobile.Strings.MenuActivateFeature).OnClick());
			Until(() => editor.ActiveFeatures.Any(f => f.ObjId == selector[1].Feature.ObjId));
			Assert.DoesNotContain(editor.ActiveFeatures, f => f.ObjId == selector[0].Feature.ObjId);
		}

		// a tap on the tag's or selector's row (one row of 48 dp per item, then the tag's add button's row), in the view's own coordinates
		static void TapTag(Android.Views.View tag, int row)
		{
			float y = (row + 0.5f) * 48 * tag.Resources.DisplayMetrics.Density, x = 100 * tag.Resources.DisplayMetrics.Density;
			foreach (var action in new[] { Android.Views.MotionEventActions.Down, Android.Views.MotionEventActions.Up })
				Main.RunOnMainSync(() => tag.DispatchTouchEvent(Android.Views.MotionEvent.Obtain(0, 0, action, x, y, Android.Views.MetaKeyStates.None)));
		}
	}
}
