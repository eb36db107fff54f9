using ALRINOR.Zeno.SurveyEngines;
using Xunit;

namespace ZenoMobile.Tests
{
	public class BluetoothTests
	{
		[Fact]
		public void SearchWithNothingAroundStartsAndFinishesWithoutADevice()
		{
			var manager = new BluetoothManager();
			int started = 0, finished = 0, found = 0;
			manager.OnScanStarted += () => started++;
			manager.OnScanFinished += () => finished++;
			manager.OnBluetoothDeviceFound += device => found++;

			manager.StartScan();

			Assert.Equal(1, started);
			Assert.Equal(1, finished);
			Assert.Equal(0, found);
			Assert.False(manager.IsScanning());
		}
	}
}
