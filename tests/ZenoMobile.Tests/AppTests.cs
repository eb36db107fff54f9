using System.IO;
using Xunit;

namespace ZenoMobile.Tests
{
	public class AppTests
	{
		[Fact]
		public void StartInstallsTheAssetsAndStopsAtTheLicenceOverview()
		{
			// the start runs in its own process, as the host starts it, on an empty data folder
			string data = Directory.CreateTempSubdirectory().FullName;
			string output = AppShellJobTests.Start(data);

			// no licence is valid, so the map screen hands over to the licence overview
			int map = output.IndexOf("activity: ALRINOR.Zeno.ZenoMobile.MapActivity  view model: ALRINOR.Zeno.ZenoMobile.MapActivityViewModel");
			int licence = output.IndexOf("activity: ALRINOR.Zeno.Framework.LicenseOverviewView  view model: ALRINOR.Zeno.Framework.LicenseOverviewViewModel");
			Assert.True(map >= 0 && licence > map, output);
			Assert.True(Directory.Exists(Path.Combine(data, "Alrinor Geosystems", "Zeno", "Coordinate Systems")));
		}
	}
}
