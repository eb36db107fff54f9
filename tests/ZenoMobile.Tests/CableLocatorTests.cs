using System;
using System.Linq;
using ALRINOR.Zeno.AppCore;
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

		// ---- I1: a locator picked in the search is the cable-detector system's device, active from the next start on

		[Fact]
		public void LocatorPickedInTheSearchStaysActiveAfterARestart() => AppProcess.Run(typeof(CableLocatorTests), nameof(PickALocator));

		public static void PickALocator()
		{
			LayerJobTests.OpenProject();
			var main = new Android.App.Instrumentation();
			IMeasurementSystem locators = MeasurementSystemCableDetectors.Instance;
			// the settings entry opens the locator settings; their device row opens the search
			main.RunOnMainSync(() => new CableDetectorsSettingsItemViewModel().SelectedCommand.Execute(null));
			var settings = LayerJobTests.Screen<CableDetectorsSettingsViewModel>();
			main.RunOnMainSync(() => settings.ShowSettings.Execute(settings.Items[0]));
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
			main.RunOnMainSync(() => search.SwitchSensorCommand.Execute(found));
			Assert.Same(device, locators.Device);

			// the next start loads the saved system and activates it only when it was saved active
			locators.Deactivate();
			locators.Load();
			Assert.True(locators.IsActive());
			Assert.Equal("RD8100", locators.Device.Name);
		}
	}
}
