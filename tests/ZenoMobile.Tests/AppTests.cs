using System.IO;
using Xunit;

namespace ZenoMobile.Tests
{
	public class AppTests
	{
		[Fact]
		public void StartMakesTheDefaultProjectAndStopsAtTheLicenceOverview()
		{
			// the start runs in its own process, as the host starts it, on an empty data folder
			string data = Directory.CreateTempSubdirectory().FullName;
			string output = AppShellJobTests.Start(data);

			// no licence is valid, so the map screen hands over to the licence overview
			int map = output.IndexOf("activity: ALRINOR.Zeno.ZenoMobile.MapActivity  view model: ALRINOR.Zeno.ZenoMobile.MapActivityViewModel");
			int licence = output.IndexOf("activity: ALRINOR.Zeno.Framework.LicenseOverviewView  view model: ALRINOR.Zeno.Framework.LicenseOverviewViewModel");
			Assert.True(map >= 0 && licence > map, output);
			// with no project at all, the default one is made first
			string project = Assert.Single(Directory.GetDirectories(Path.Combine(data, "Alrinor Geosystems", "Zeno", "Projects")));
			Assert.True(File.Exists(Path.Combine(project, "prj.zmsys")));
		}
	}
}
