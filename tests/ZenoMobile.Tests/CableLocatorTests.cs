using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using ALRINOR.Zeno;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.DataSources;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.Map;
using ALRINOR.Zeno.SpatialReferences;
using ALRINOR.Zeno.Measuring;
using ALRINOR.Zeno.Measuring.CableDetectors;
using ALRINOR.Zeno.Ports;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using Xunit;

namespace ZenoMobile.Tests
{
	public class CableLocatorTests
	{
		[Fact]
		public void LocatorLineBecomesTheFormatItsHeaderNames()
		{
			// ASCII 1 frame ("$" header, version 1): 40 fields, F1 is the depth
			string[] f = new string[40];
			for (int i = 0; i < f.Length; i++) f[i] = "0";
			f[0] = "$"; f[1] = "9"; f[2] = "1"; f[4] = "C"; f[8] = "1.75"; f[22] = "1.8";
			var ascii1 = Assert.IsType<RadioDetectionCommandFormat1Version1>(RadioDetectionCommandBase.GenerateAppropriateObject(string.Join(",", f)));
			Assert.Equal(1.75f, ascii1.F1);
			Assert.Equal(1.8f, ascii1.RT);

			// any other header is the third format: depth value in field 9, depth text in field 25
			var fmt3 = Assert.IsType<RadioDetectionCommandFormat3Version2>(RadioDetectionCommandBase.GenerateAppropriateObject(
				"R,12,A,u1,u2,u3,LS,ANT,m,123,mA,45,dB,67,x,y,z,2,A,05,80,03,10,1,0,1.25,0\n"));
			Assert.Equal(123, fmt3.Dv);
			Assert.Equal(1.25f, fmt3.RT);
			Assert.Equal(0, fmt3.RU);

			// a short frame does not parse
			Assert.Throws<IndexOutOfRangeException>(() => RadioDetectionCommandBase.GenerateAppropriateObject("R,12,A"));
		}

		[Fact]
		public void DynatelRecordsReadingIsFoundByItsFieldName()
		{
			// a record of a known kind, as the port hands it over byte by byte: header, two data lines, trailer
			var device = new Dynatel3MCableLocatorDevice();
			MethodInfo processReading = typeof(Dynatel3MCableLocatorDevice).GetMethod("ProcessReading", BindingFlags.Instance | BindingFlags.NonPublic);
			foreach (char c in "HL,LR,1,2,Marker\nDA,1,Depth: 45 cm\nDA,2,Freq: 577Hz\nDL,2,\n")
				processReading.Invoke(device, new object[] { (int)c });
			Assert.Equal(0.45, double.Parse(device.GetValue("Depth").Value.ToString()), 6);
			Assert.Equal("577Hz", device.GetValue("Freq").Value);

			// a depth in feet and inches, 5 ft 6 in written 5.06, is 1.6764 m; so in a record that learns its fields (3 ft 9 in)
			foreach (char c in "HL,LR,2,1,Marker\nDA,1,Depth: 5.06 ft-in\nDL,1,\n")
				processReading.Invoke(device, new object[] { (int)c });
			Assert.Equal(1.6764, double.Parse(device.GetValue("Depth").Value.ToString()), 6);
			foreach (char c in "HL,MR,3,2,Splice\nDA,1,Splice: 12\nDA,2,Depth: 3.09 ft-in\nDL,2,\n")
				processReading.Invoke(device, new object[] { (int)c });
			Assert.Equal(1.143, double.Parse(device.GetValue("Depth").Value.ToString()), 6);

			// a link opened while the locator was sending: the rest of that record comes first, the next record is read
			var joined = new Dynatel3MCableLocatorDevice();
			foreach (char c in "q: 577Hz\nDL,2,\nHL,LR,4,1,Marker\nDA,1,Depth: 60 cm\nDL,1,\n")
				processReading.Invoke(joined, new object[] { (int)c });
			Assert.Equal(0.6, double.Parse(joined.GetValue("Depth").Value.ToString()), 6);

			// connected again, as the locator system does on deactivate and activate (a listening port, which opens on the
			// host): the port's report of its link is told once
			var linked = new Dynatel3MCableLocatorDevice();
			linked.Port = new BluetoothPort("00:11:22:33:44:55", -1, BluetoothConnectionType.Incoming);
			linked.Connect();
			linked.Disconnect();
			linked.Connect();
			int connected = 0;
			linked.OnConnected += () => connected++;
			typeof(BluetoothPort).GetMethod("InvokeOnConnected", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(linked.Port, new object[] { "Locator", "00:11:22:33:44:55" });
			Assert.Equal(1, connected);
			linked.Disconnect();
		}

		// ---- a locator picked in the search is the cable-detector system's device, active from the next start on

		[Fact]
		public void LocatorPickedInTheSearchStaysActiveAfterARestart() => AppProcess.Run(typeof(CableLocatorTests), nameof(PickALocator));

		public static void PickALocator()
		{
			LayerJobTests.OpenProject();
			var main = new Android.App.Instrumentation();
			IMeasurementSystem locators = MeasurementSystemCableDetectors.Instance;
			// the settings entry opens the locator settings; a tap on their device row opens the search
			main.RunOnMainSync(() => new CableDetectorsSettingsItemViewModel().SelectedCommand.Execute(null));
			var settings = LayerJobTests.Screen<CableDetectorsSettingsViewModel>();
			SensorJobTests.TapRow(item => item == settings.Items[0]);
			var search = LayerJobTests.Screen<MeasurementDeviceSearchViewModel>();

			// a Radiodetection locator found nearby, listed as the device manager lists it
			IMeasurementDeviceDriver driver = RadiodetectionCableLocatorDeviceDriver.Instance;
			var device = (IMeasurementDevice)driver.CreateDevice();
			device.Name = "RD8100";
			device.Port = new BluetoothPort("00:11:22:33:44:55", -1, driver.SensorInitiatesConnection() ? BluetoothConnectionType.Incoming : BluetoothConnectionType.Outgoing);
			var found = new MeasurementDeviceViewModel { Name = device.Name, Device = device, Driver = driver, Port = device.Port };
			Mvx.Resolve<IMvxMessenger>().Publish(new ChangeNotification<MeasurementDeviceManagerState>(driver, locators.Id,
				new MeasurementDeviceManagerState { Sensor = found, Status = MeasurementDeviceManagerState.MeasurementDeviceManagerStatus.SensorFound }));
			AppProcess.WaitFor(() => search.Sensors.Contains(found));
			Assert.Equal(new[] { "RD8100", ALRINOR.Zeno.SurveyEngines.Strings.NotConnected }, SensorJobTests.Texts(SensorJobTests.TapRow(item => item == found)));
			Assert.Same(device, locators.Device);

			// the next start loads the saved system and activates it only when it was saved active
			locators.Deactivate();
			locators.Load();
			Assert.True(locators.IsActive());
			Assert.Equal("RD8100", locators.Device.Name);

			// searched again, only the open search tells of its scan: the closed one hears no more
			settings = LayerJobTests.Screen<CableDetectorsSettingsViewModel>();
			var started = new System.Collections.Generic.List<object>();
			MvxSubscriptionToken token = Mvx.Resolve<IMvxMessenger>().Subscribe<ChangeNotification<MeasurementDeviceManagerState>>(m =>
			{
				if (m.Payload.Status == MeasurementDeviceManagerState.MeasurementDeviceManagerStatus.SearchStarted)
					lock (started) started.Add(m.Sender);
			}, MvxReference.Strong);
			SensorJobTests.TapRow(item => item == settings.Items[0]);
			search = LayerJobTests.Screen<MeasurementDeviceSearchViewModel>();
			AppProcess.WaitFor(() => !search.IsSearching);
			lock (started) Assert.Single(started.Distinct());
			token.Dispose();
		}

		// ---- a locator reading lands on the active point: the depth as its attribute and its height

		[Fact]
		public void LocatorReadingIsWrittenOntoTheActivePoint() => AppProcess.Run(typeof(CableLocatorTests), nameof(RecordAReading));

		public static void RecordAReading()
		{
			var app = LayerJobTests.OpenProject();
			var main = new Android.App.Instrumentation();
			LayerJobTests.CreateLayer("Cables", (int)alrinorGeometryType.alrinorGeometryPoint);
			var cables = (IFeatureLayer)Enumerable.Range(0, app.Map.NumLayers).Select(i => app.Map.GetLayer(i)).Single(layer => layer.Name == "Cables");
			IField depthField = new FieldClass();
			depthField.Name = "Depth";
			depthField.Type = alrinorFieldType.alrinorFieldTypeDouble;
			((ITable)cables.FeatureClass).AddField(depthField);
			IFeatureObject cable = cables.FeatureClass.CreateFeature();
			IPoint at = new PointClass();
			at.SpatialReference = app.Map.SpatialReference;
			at.SetCoordinates(alrinorPointType.alrinorPointTypeGeographic, 8.5, 47.25);
			at.Z = 400;
			cable.Shape = (IGeometry)at;
			cable.Save();
			var activated = new ManualResetEventSlim();
			((IFeatureEditorEvents)app.Editor).OnActivePositionChanged += position => activated.Set();
			main.RunOnMainSync(() => ((ALRINOR.Zeno.ZenoMobile.Editor)app.Editor).ActivateFeature(cable, null, true));
			Assert.True(activated.Wait(20000));

			// the locator of the active system, its depth a height too, no GNSS point measured per reading
			IMeasurementSystem locators = MeasurementSystemCableDetectors.Instance;
			var device = (RadiodetectionCableLocatorDevice)RadiodetectionCableLocatorDeviceDriver.Instance.CreateDevice();
			device.Port = new BluetoothPort("00:11:22:33:44:55", -1, BluetoothConnectionType.Incoming);
			device.Model.Capabilities.SupportedCategories.First().SupportedValues.Single(reading => reading.Name == "Depth").UsedAsMeasurement = true;
			locators.Device = device;
			locators.MeasurePosition = false;
			locators.Activate();

			// an ASCII 1 frame, 1.75 m deep, as the port hands it over byte by byte
			string[] f = Enumerable.Repeat("0", 40).ToArray();
			f[0] = "$"; f[1] = "1"; f[2] = "1"; f[4] = "C"; f[8] = "1.75";
			MethodInfo processReading = typeof(RadiodetectionCableLocatorDevice).GetMethod("ProcessReading", BindingFlags.Instance | BindingFlags.NonPublic);
			foreach (char c in string.Join(",", f) + "\n")
				processReading.Invoke(device, new object[] { (int)c });

			// read back from the layer's files
			var workspace = (IFeatureWorkspace)((IWorkspaceFactory)new ShapefileWorkspaceFactoryClass()).OpenWorkspace(app.Project.GetPath(ProjectPathType.Root), null);
			IFeatureObject stored = workspace.OpenFeatureClass("Cables").Search(null, false).NextFeature();
			Assert.Equal(1.75, Convert.ToDouble(stored.GetValue(stored.Table.Fields.GetFieldIndex("Depth"))), 6);
			Assert.Equal(398.25, ((IPoint)stored.Shape).Z, 6);
		}

		[Fact]
		public void LocatorLineIsReadTheSameOnACommaDecimalHandheld()
		{
			var culture = System.Globalization.CultureInfo.CurrentCulture;
			System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
			try
			{
				LocatorLineBecomesTheFormatItsHeaderNames();
			}
			finally
			{
				System.Globalization.CultureInfo.CurrentCulture = culture;
			}
		}
	}
}
