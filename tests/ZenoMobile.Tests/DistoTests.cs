using System;
using System.IO;
using System.Linq;
using ALRINOR.Zeno;
using ALRINOR.Zeno.Disto;
using ALRINOR.Zeno.Disto.Devices;
using ALRINOR.Zeno.Framework;
using Xunit;
using NotificationManager = ALRINOR.Zeno.Framework.NotificationManager;

namespace ZenoMobile.Tests
{
	public class DistoTests
	{
		[Fact]
		public void MeasureAngleReplyBecomesItsEventArgs()
		{
			var args = DistoCommandCodeHelper.CreateCommandEventArgs("ma: 21:1.25 22:1.5707963267948966 23:0.01 24:-0.02 75:#0");
			var angle = Assert.IsType<DistoMeasureAngleEventArgs>(args);
			Assert.Equal(1.25, angle.HZ, 9);
			Assert.Equal(0.0, angle.V, 9);
			Assert.Equal(-0.02, angle.NI_V, 9);
			Assert.Same(EventArgs.Empty, DistoCommandCodeHelper.CreateCommandEventArgs("zz: 1:2"));
			Assert.Equal(DistoCommands.Invalid, DistoCommandCodeHelper.GetEnum("MA"));
		}

		// ---- H1: the toolbar's Disto tool, pressed on the map as its button does (on the main thread)

		[Fact]
		public void DistoToolSwitchesToDistoSearchesAndSwitchesBack() => AppProcess.Run(typeof(DistoTests), nameof(PressTheDistoTool));

		public static void PressTheDistoTool()
		{
			var app = LayerJobTests.OpenProject();
			string log = Path.Combine(Android.Content.DataRoot.Path, "zenomobile.log");
			long start = new FileInfo(log).Length;
			var main = new Android.App.Instrumentation();
			ITool tool = app.ToolBars.Select(bar => bar.FindTool(ALRINOR.Zeno.ZenoMobile.Tools.ToggleDistoMode.GUID)).Single(t => t != null);
			ISurveySystem before = app.SurveySystem, disto = ((ISurveySystemContainer)app).GetSurveySystemByClsid(DistoSurveySystem.Clsid);

			// on: the Disto system, its engine started, a search that ends without a device
			main.RunOnMainSync(tool.Execute);
			Assert.Same(disto, app.SurveySystem);
			Assert.True(DistoMeasurementEngine.IsEngineReady());
			AppProcess.WaitFor(() => Enumerable.Range(0, NotificationManager.GetInstance().Count).Any(i => NotificationManager.GetInstance()[i].Title == ALRINOR.Zeno.SurveyEngines.Strings.DistoSearchCompleteNoDevicefound));

			// off: the system before
			main.RunOnMainSync(tool.Execute);
			Assert.Same(before, app.SurveySystem);
			main.WaitForIdleSync();
			using (var reader = new StreamReader(new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
			{
				reader.BaseStream.Seek(start, SeekOrigin.Begin);
				string written = reader.ReadToEnd();
				Assert.DoesNotContain(" ERROR ", written);
			}
		}
	}
}
