using System;
using System.IO;
using Android.App;
using Android.Content;
using Android.Runtime;
using ALRINOR.Zeno;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.ZenoMobile;
using Xunit;

namespace ZenoMobile.Tests
{
	public class AppTests
	{
		[Fact]
		public void StartInstallsTheAssetsAndStopsAtTheLicenceOverview()
		{
			var app = new ZenoMobileApp(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
			try
			{
				app.OnCreate();
				app.StartActivity(new Intent(app, typeof(SplashActivity)).AddFlags(ActivityFlags.NewTask));
				new Instrumentation().WaitForIdleSync();

				// no licence is valid, so the map screen hands over to the licence overview
				Assert.IsType<LicenseOverviewView>(Activity.CurrentActivity);
				Assert.IsType<MapActivity>(Activity.RunningActivities[Activity.RunningActivities.Count - 2]);
				Assert.True(Directory.Exists(Path.Combine(DataRoot.Path, "Alrinor Geosystems", "Zeno", "Coordinate Systems")));
			}
			finally
			{
				// the location service shuts the GNSS engine down: the engine tests start it anew
				app.StopService(new Intent(ZenoUtil.GetLocationServiceName()));
				new Instrumentation().WaitForIdleSync();
			}
		}
	}
}
