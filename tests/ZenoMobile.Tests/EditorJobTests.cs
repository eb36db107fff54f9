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
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using Xunit;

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
		static IFeatureLayer AddLayer(IZenoMobileApplication app, string name, alrinorGeometryType type, params IField[] fields)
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

		static IField Field(string name, alrinorFieldType type)
		{
			IField field = new FieldClass();
			field.Name = name;
			field.Type = type;
			if (type == alrinorFieldType.alrinorFieldTypeString)
				field.Length = 20;
			return field;
		}

		// a stored point feature with the given field values
		static IFeatureObject AddFeature(IZenoMobileApplication app, IFeatureLayer layer, double x, double y, params (string, object)[] values)
		{
			IFeatureObject feature = layer.FeatureClass.CreateFeature();
			feature.Shape = (IGeometry)Point(app, x, y);
			foreach (var (name, value) in values)
				feature.SetValue(feature.Table.Fields.GetFieldIndex(name), value);
			feature.Save();
			return feature;
		}

		static void OnMain(Action action)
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

		static T Dialog<T>(string view) where T : class
		{
			Func<object> find = () => ((MvvmCross.Core.Views.IMvxView)Android.App.Activity.CurrentActivity.FragmentManager.FindFragmentByTag(view))?.ViewModel;
			Until(() => find() is T);
			return (T)find();
		}

		static T Shown<T>() where T : class
		{
			Until(() => Android.App.Activity.CurrentActivity is MvvmCross.Core.Views.IMvxView view && view.ViewModel is T);
			return (T)((MvvmCross.Core.Views.IMvxView)Android.App.Activity.CurrentActivity).ViewModel;
		}

		static void Until(Func<bool> condition)
		{
			for (int i = 0; i < 100 && !condition(); i++)
				Thread.Sleep(50);
			Assert.True(condition());
		}

		[Fact]
		public void DigitizingAddsVerticesBehindTheLicenceGate() => AppProcess.Run(typeof(EditorJobTests), nameof(Digitize));

		public static void Digitize()
		{
			var app = OpenProject();
			var editor = (Editor)app.Editor;
			IFeatureLayer road = AddLayer(app, "Road", alrinorGeometryType.alrinorGeometryPolyline);

			// without a ZenoMobile licence every position is refused with a message
			editor.AddPosition(Point(app, 8.5, 47.0));
			string refused = string.Format(ALRINOR.Zeno.AppCore.Strings.LicenseNotValidMsg, ALRINOR.Zeno.AppCore.AppUtilities.ToUiString(app.Product));
			Until(() => Toast.Shown.Contains(refused));
			Assert.Null(road.FeatureClass.Search(null, false).NextFeature());

			// past the gate a node adds each position as a new vertex of the line and saves it
			var node = new Editor.FeatureNode(editor, new Editor.FeatureItem(editor, (ILayer)road));
			node.AddPosition(Point(app, 8.5, 47.0), 0);
			node.AddPosition(Point(app, 8.6, 47.1), 0);
			IFeatureObject line = road.FeatureClass.Search(null, false).NextFeature();
			var points = (IPointCollection)line.Shape;
			Assert.Equal(2, points.NumPoints);
			Assert.Equal(47.1, points.get_Point(1).Y, 9);

			// the toolbar button switches to the digitizer system and back to the one before
			ITool tool = app.ToolBars.Select(bar => bar.FindTool(ALRINOR.Zeno.ZenoMobile.Tools.DigitizePoints.GUID)).First(t => t != null);
			ISurveySystem before = app.SurveySystem;
			tool.Execute();
			Assert.Equal(ToolState.Pressed, tool.State);
			Assert.Same(((ISurveySystemContainer)app).GetSurveySystemByClsid(DigitizerSystem.Clsid), app.SurveySystem);
			tool.Execute();
			Assert.Same(before, app.SurveySystem);
		}
	
		[Fact]
		public void EditingAttributesStoresTheChangedValuesInTheFieldsUnit() => AppProcess.Run(typeof(EditorJobTests), nameof(EditAttributes));

		public static void EditAttributes()
		{
			var app = OpenProject();
			IField depth = Field("Depth", alrinorFieldType.alrinorFieldTypeDouble);
			depth.Unit = new ScalarReferenceFactoryClass().GetScalarReferenceByType((int)alrinorScalarReferenceType.alrinorUnitInternationalFeet);
			IFeatureLayer wells = AddLayer(app, "Wells", alrinorGeometryType.alrinorGeometryPoint, Field("Owner", alrinorFieldType.alrinorFieldTypeString), depth);
			IFeatureObject well = AddFeature(app, wells, 8.5, 47.0, ("Owner", "Town"), ("Depth", 10.0));

			// the Attributes tab's edit button opens the editor on that feature, depth in the user's metres
			OnMain(() => new FeatureViewModel { Feature = well }.EditFeature.Execute(null));
			var edit = Shown<EditAttributesViewModel>();
			var number = edit.FieldsViewModels.OfType<NumberAttributeViewModel>().Single();
			Assert.Equal(3.048, number.Number.Value, 6);
			number.Number = 6.096;
			// a value changed elsewhere meanwhile stays: only the edited field is written
			int owner = well.Table.Fields.GetFieldIndex("Owner");
			well.SetValue(owner, "Farm");
			OnMain(() => edit.AcceptCancelMenubarViewModel.Apply.Execute(null));

			IFeatureObject stored = wells.FeatureClass.Search(null, false).NextFeature();
			Assert.Equal(20.0, Convert.ToDouble(stored.GetValue(stored.Table.Fields.GetFieldIndex("Depth"))), 6);
			Assert.Equal("Farm", stored.GetValue(owner));
		}

		[Fact]
		public void AttributesTabListsTheActiveFeatures() => AppProcess.Run(typeof(EditorJobTests), nameof(ActiveFeatures));

		public static void ActiveFeatures()
		{
			var app = OpenProject();
			var editor = (Editor)app.Editor;
			IFeatureLayer wells = AddLayer(app, "Wells", alrinorGeometryType.alrinorGeometryPoint, Field("Owner", alrinorFieldType.alrinorFieldTypeString));
			IFeatureLayer pumps = AddLayer(app, "Pumps", alrinorGeometryType.alrinorGeometryPoint, Field("Owner", alrinorFieldType.alrinorFieldTypeString));
			IFeatureObject well = AddFeature(app, wells, 8.5, 47.25, ("Owner", "Town"));
			AddFeature(app, pumps, 8.5, 47.25, ("Owner", "Farm"));

			// the tab's view model as the loader makes it, resumed as its view does
			var tab = Mvx.IocConstruct<ActiveFeaturesViewModel>();
			tab.Init(new MvxBundle());
			OnMain(() => tab.OnResume());
			OnMain(() => editor.ActivateFeature(well, null, true));
			Until(() => tab.FeaturesWithAttributes?.Count == 2);
			FeatureViewModel item = tab.FeaturesWithAttributes.Single(f => f.Name == "Wells");
			Assert.Equal("Town", item.Attributes.OfType<TextAttributeViewModel>().Single().Text);
			Assert.True(item.IsRemoveButtonVisible);

			OnMain(() => item.RemoveFeature.Execute(null));
			Until(() => tab.FeaturesWithAttributes.Count == 1);
			Assert.Equal("Pumps", tab.FeaturesWithAttributes.Single().Name);
		}
	
		[Fact]
		public void EnteredCoordinatesBecomeTheGridPointOrAreRefused()
		{
			var factory = new SpatialReferenceFactoryClass();
			IProjection prj = factory.CreateProjection((int)alrinorProjectionType.alrinorUTMProjection);
			((IUTMProjection)prj).ZoneNumber = 33;
			((IUTMProjection)prj).Hemisphere = alrinorHemisphere.alrinorNorthernHemisphere;
			ISpatialReference utm = factory.CreateProjectedCoordinateSystem("WGS 84 / UTM zone 33N", prj,
				(IGeographicCoordinateSystem)factory.CreateGeographicCoordinateSystem("WGS 1984", factory.GetDatumByType(6326)));
			IPoint pin = new PointClass();
			pin.SpatialReference = utm;
			pin.SetCoordinates(alrinorPointType.alrinorPointTypeProjected, 500000, 5316000);
			IScalarReference metres = new ScalarReferenceFactoryClass().GetScalarReferenceByType((int)alrinorScalarReferenceType.alrinorUnitMeters);

			// as the editor opens it on an empty pin: grid shown, latitude/longitude derived
			var dialog = new EnterCoordinatesViewModel(true, utm, null, metres);
			dialog.LoadData(pin);
			var results = new System.Collections.Generic.List<DialogViewResult>();
			dialog.OnClosed += results.Add;
			Assert.Equal(ZenoVisibility.Visible, dialog.GridVisibility);
			Assert.Equal(15.0, dialog.Longitude.Coordinate, 6);
			Assert.Equal("N", dialog.Latitude.Hemisphere);
			// nothing typed: closing reports Cancel, so the pin stays
			dialog.AcceptCancelMenubarViewModel.Apply.Execute(null);
			Assert.Equal(DialogViewResult.Cancel, results.Last());

			// typed grid values go through to the point
			dialog.GridCoordinateView.Y = 5200000;
			dialog.AcceptCancelMenubarViewModel.Apply.Execute(null);
			Assert.Equal(DialogViewResult.OK, results.Last());
			Assert.Equal(5200000, dialog.Point.Y, 6);
			Assert.InRange(dialog.Latitude.Coordinate, 46.9, 47.0);

			// typed latitude: the grid point follows; a latitude beyond the pole takes Apply away
			dialog.IsGeographicModeEnabled = true;
			dialog.Latitude.Degree = 46;
			dialog.Latitude.Minute = dialog.Latitude.Second = 0;
			Assert.Equal(46.0, dialog.Latitude.Coordinate, 6);
			Assert.InRange(dialog.GridPoint.Y, 5000000, 5100000);
			dialog.Latitude.Degree = 95;
			Assert.Null(dialog.AcceptCancelMenubarViewModel.Apply);
		}
	
		[Fact]
		public void PositionUsageIsWrittenOnlyWhenApplied() => AppProcess.Run(typeof(EditorJobTests), nameof(ChoosePositionUsage));

		public static void ChoosePositionUsage()
		{
			var app = OpenProject();
			var settings = (PositionSettings)app.SystemSettings.Get(PositionSettings.Name);
			var dialog = new PositionUsageTypeDialogViewModel();
			Assert.Equal(PositionUsageType.NewPosition, dialog.SelectedType.Value);
			Assert.Equal(new[] { PositionUsageType.NewPosition, PositionUsageType.ApplyStream, PositionUsageType.ApplyAmb }, dialog.UsageTypes.Select(t => t.Value));

			dialog.SelectedType = dialog.UsageTypes[2];
			OnMain(() => dialog.Cancel.Execute(null));
			Assert.Equal(PositionUsageType.NewPosition, settings.PositionUsage);
			OnMain(() => dialog.Apply.Execute(null));
			Assert.Equal(PositionUsageType.ApplyAmb, ((IFeatureEditor)app.Editor).PositionUsageType);
		}
	
		[Fact]
		public void StakeoutMeasuresToTheTypedTargetAndTheActiveLine() => AppProcess.Run(typeof(EditorJobTests), nameof(Stakeout));

		public static void Stakeout()
		{
			var app = OpenProject();
			var editor = (Editor)app.Editor;
			// the Stakeout tab's view model as the loader makes it, shown
			var nav = Mvx.IocConstruct<NavigationViewModel>();
			nav.Init(new MvxBundle());
			OnMain(() => nav.Visible = true);

			// "insert point": the typed coordinates become the active pin, the tab's target
			OnMain(() => nav.InsertPointCommand.Execute(null));
			var dialog = Dialog<EnterCoordinatesViewModel>(nameof(EnterCoordinatesDialog));
			dialog.Longitude.Degree = 8;
			dialog.Longitude.Hemisphere = "E";
			dialog.Latitude.Degree = 47;
			dialog.Latitude.Hemisphere = "N";
			OnMain(() => dialog.AcceptCancelMenubarViewModel.Apply.Execute(null));
			Until(() => nav.Target != null);
			Assert.Equal(47.0, nav.Target.Y, 9);

			// standing 0.001 deg south of it, facing north
			Thread.Sleep(50);
			nav.CurrentPosition = Point(app, 8.0, 46.999);
			Assert.Equal(111.2, nav.VerticalDistance, 1);
			Assert.Equal(0.0, nav.HorizontalDistance, 6);
			// the compass turns the user east: the target is now off to the side
			Thread.Sleep(50);
			nav.Azimuth = Math.PI / 2;
			Assert.Equal(0.0, nav.VerticalDistance, 6);
			Assert.Equal(111.2, Math.Abs(nav.HorizontalDistance), 1);

			// an active east-west line: the tab measures to the nearest point along it
			IFeatureLayer road = AddLayer(app, "Road", alrinorGeometryType.alrinorGeometryPolyline);
			var node = new Editor.FeatureNode(editor, new Editor.FeatureItem(editor, (ILayer)road));
			node.AddPosition(Point(app, 8.0, 47.0), 0);
			node.AddPosition(Point(app, 8.002, 47.0), 0);
			IFeatureObject line = road.FeatureClass.Search(null, false).NextFeature();
			OnMain(() => editor.ActivateFeature(line, Point(app, 8.0, 47.0), false));
			Until(() => nav.LineModeEnabled);
			Thread.Sleep(50);
			nav.Azimuth = 0;
			Thread.Sleep(50);
			nav.CurrentPosition = Point(app, 8.001, 46.999);
			Assert.Equal(NavigationViewModel.Direction.ToLine, nav.WalkingDirection);
			Assert.Equal(8.001, nav.PerpendicularPoint.X, 9);
			Assert.Equal(47.0, nav.PerpendicularPoint.Y, 9);
			Assert.Equal(111.2, nav.VerticalDistance, 1);
		}
	
		[Fact]
		public void CompassCalibrationClosesOnceTheCompassIsAccurate() => AppProcess.Run(typeof(EditorJobTests), nameof(CalibrateCompass));

		public static void CalibrateCompass()
		{
			var compass = Mvx.Resolve<ICompass>();
			var headings = new System.Collections.Concurrent.ConcurrentQueue<double>();
			((ISensorEvents)compass).OnValueChanged += (accuracy, value) => headings.Enqueue(value);
			var calibration = new CompassCalibrationInfoViewModel();
			bool closed = false;
			calibration.OnClose += (sender, e) => closed = true;
			// the compass has no accuracy yet: the calibration starts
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

			// with the receiver's fix the measured point is stored with its coordinates; the feature
			// itself stays behind the ZenoMobile licence check, which refuses
			PtyReceiver receiver = GnssJobTests.ConnectReceiver();
			string refused = string.Format(ALRINOR.Zeno.AppCore.Strings.LicenseNotValidMsg, ALRINOR.Zeno.AppCore.AppUtilities.ToUiString(app.Product));
			int refusals = Toast.Shown.Count(text => text == refused);
			OnMain(measure.Execute);
			Until(() => Toast.Shown.Count(text => text == refused) > refusals);
			SDB_SurveyPoint point = app.Project.StorageSystem.Table<SDB_SurveyPoint>().Single();
			Assert.Equal(47.25, point.Latitude * 180 / Math.PI, 6);
			Assert.Equal(8.5, point.Longitude * 180 / Math.PI, 6);
			Assert.Null(wells.FeatureClass.Search(null, false).NextFeature());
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

			// with the receiver's fix the tool streams into the line chosen for it: the first fix and
			// each one after it go to the editor, which refuses them while the ZenoMobile licence is refused
			AddLayer(app, "Track", alrinorGeometryType.alrinorGeometryPolyline);
			PtyReceiver receiver = GnssJobTests.ConnectReceiver();
			string refused = string.Format(ALRINOR.Zeno.AppCore.Strings.LicenseNotValidMsg, ALRINOR.Zeno.AppCore.AppUtilities.ToUiString(app.Product));
			int refusals = Toast.Shown.Count(text => text == refused);
			OnMain(measure.Execute);
			var selection = Dialog<FeatureSingleSelectionViewModel>("FeatureSingleSelectionView");
			OnMain(() => selection.SelectItem.Execute(selection.FeatureClassItems.Single(i => i.Name == "Track")));
			Until(() => ((IFeatureEditor)app.Editor).IsInStreamingMode() && states.Last() == ToolState.Pressed);
			Until(() => Toast.Shown.Count(text => text == refused) > refusals + 1);
			OnMain(measure.Execute);
			Until(() => !((IFeatureEditor)app.Editor).IsInStreamingMode() && states.Last() == ToolState.Enabled);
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
		public void LocatorReadingsAreWrittenOntoTheActiveFeature() => AppProcess.Run(typeof(EditorJobTests), nameof(RecordLocatorReadings));

		public static void RecordLocatorReadings()
		{
			var app = OpenProject();
			IField depth = Field("Depth", alrinorFieldType.alrinorFieldTypeDouble);
			depth.AliasName = "Depth";
			IFeatureLayer cables = AddLayer(app, "Cables", alrinorGeometryType.alrinorGeometryPoint, depth);
			IFeatureObject cable = AddFeature(app, cables, 8.5, 47.0);
			OnMain(() => ((Editor)app.Editor).ActivateFeature(cable, null, false));
			Until(() => ((IFeatureEditor)app.Editor).ActiveFeatures.Any());

			// the locator without auto-measure: its reading goes onto the active feature
			var locator = new Locator();
			var system = MeasurementSystemCableDetectors.Instance;
			system.MeasurePosition = false;
			system.Device = locator;
			system.Activate();
			locator.Send(Reading("Depth", 1.25));
			IFeatureObject stored = cables.FeatureClass.Search(null, false).NextFeature();
			Assert.Equal(1.25, Convert.ToDouble(stored.GetValue(stored.Table.Fields.GetFieldIndex("Depth"))), 6);
			Assert.Equal(ALRINOR.Zeno.ZenoMobile.Strings.MetaDataValueReceivedMessage + " \"" + system.Name + "\"", Toast.Shown.Last());

			// a reading no field takes, or none at all, is refused with a message
			locator.Send(Reading("Signal", 3));
			Assert.Equal(string.Format(ALRINOR.Zeno.ZenoMobile.Strings.MetaDataNotStoredMessage, "\"Signal\""), Toast.Shown.Last());
			locator.Send();
			Assert.Equal(string.Format(ALRINOR.Zeno.ZenoMobile.Strings.NoMetaDataReceivedMessage, "\"" + system.Name + ": Locator\""), Toast.Shown.Last());
		}
	
		[Fact]
		public void APinTakesTheFeatureClassChosenForIt() => AppProcess.Run(typeof(EditorJobTests), nameof(ChooseWhatToCapture));

		public static void ChooseWhatToCapture()
		{
			var app = OpenProject();
			var editor = (Editor)app.Editor;
			IFeatureLayer wells = AddLayer(app, "Wells", alrinorGeometryType.alrinorGeometryPoint);
			AddLayer(app, "Road", alrinorGeometryType.alrinorGeometryPolyline);
			// a pin on an empty spot, as a long press puts it
			OnMain(() => editor.ActivatePosition(Point(app, 8.5, 47.0), false));
			Assert.Equal(8.5, editor.ActivePosition.X, 9);
			Assert.Empty(editor.ActiveFeatures);

			// "Add feature" offers the map's feature classes; the one picked gets a feature at the pin
			var tab = Mvx.IocConstruct<ActiveFeaturesViewModel>();
			OnMain(() => tab.AddFeature.Execute(null));
			var selection = Dialog<FeatureSingleSelectionViewModel>("FeatureSingleSelectionView");
			Assert.Equal(new[] { "Road", "Wells" }, selection.FeatureClassItems.Select(i => i.Name));
			OnMain(() => selection.SelectItem.Execute(selection.FeatureClassItems.Single(i => i.Name == "Wells")));
			IObject well = editor.ActiveFeatures.Single();
			Assert.Equal("Wells", ((IDataset)well.ObjectClass).Name);
			var stored = (IPoint)wells.FeatureClass.Search(null, false).NextFeature().Shape;
			Assert.Equal(47.0, stored.Y, 9);
		}
	
		[Fact]
		public void ContextMenuFinalizesTheActiveLine() => AppProcess.Run(typeof(EditorJobTests), nameof(FeatureContextMenu));

		public static void FeatureContextMenu()
		{
			var app = OpenProject();
			var editor = (Editor)app.Editor;
			IFeatureLayer road = AddLayer(app, "Road", alrinorGeometryType.alrinorGeometryPolyline);
			var node = new Editor.FeatureNode(editor, new Editor.FeatureItem(editor, (ILayer)road));
			node.AddPosition(Point(app, 8.5, 47.0), 0);
			node.AddPosition(Point(app, 8.6, 47.0), 0);
			IFeatureObject line = road.FeatureClass.Search(null, false).NextFeature();
			OnMain(() => editor.ActivateFeature(line, Point(app, 8.6, 47.0), false));
			Until(() => editor.ActiveFeatures.Any());

			// the Attributes tab opens the ring menu of the active line
			OnMain(() => new FeatureViewModel { Feature = line }.ShowContextMenu.Execute(null));
			var parent = (Android.Views.ViewGroup)app.ActiveView;
			Until(() => Enumerable.Range(0, parent.ChildCount).Any(i => parent.GetChildAt(i) is ContextMenuView));
			var menu = (ContextMenuView)Enumerable.Range(0, parent.ChildCount).Select(parent.GetChildAt).First(v => v is ContextMenuView);
			Assert.Contains(ALRINOR.Zeno.ZenoMobile.Strings.MenuDeletePoint, menu.MenuItems.Select(i => i.Text));

			// Finalize closes the line: it leaves the active set and stays stored
			OnMain(() => menu.MenuItems.Single(i => i.Text == ALRINOR.Zeno.ZenoMobile.Strings.MenuFinalizeFeature).OnClick());
			Until(() => !editor.ActiveFeatures.Any());
			Assert.Equal(2, ((IPointCollection)road.FeatureClass.Search(null, false).NextFeature().Shape).NumPoints);
		}
	}
}
