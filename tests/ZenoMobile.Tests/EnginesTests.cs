using System;
using ALRINOR.Zeno;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GNSS;
using Xunit;

namespace ZenoMobile.Tests
{
	/// <summary>
	/// The GNSS survey system: the accuracy limits a measured position is checked against.
	/// </summary>
	public class EnginesTests
	{
		[Fact]
		public void PositionOutsideTheAccuracyLimitsIsKeptOnlyWhenTheUserAgrees() => AppProcess.Run(typeof(EnginesTests), nameof(CheckLimitsBody));

		public static void CheckLimitsBody()
		{
			IZenoMobileApplication app = LayerJobTests.OpenProject();
			var gnss = (GNSSSurveySystem)((ISurveySystemContainer)app).GetSurveySystemByClsid(GNSSSurveySystem.Clsid);
			var limits = ((PositionSettings)app.SystemSettings.Get(PositionSettings.Name)).Limits;
			limits.AccuracyLimit2D = 0.05;
			limits.IsActive = true;
			var checkLimits = typeof(GNSSSurveySystem).GetMethod("CheckLimits", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
			Func<double, System.Threading.Tasks.Task<bool>> check = sd =>
			{
				GNSSPosition pos = new GNSSPosition();
				pos.SetStandardDeviations(sd, sd, 0.05);
				return (System.Threading.Tasks.Task<bool>)checkLimits.Invoke(gnss, new object[] { pos });
			};

			// within the limit it passes without asking
			Assert.True(check(0.02).Result);
			// beyond it the user is asked: no drops the position, yes keeps it
			var refused = check(0.5);
			LayerJobTests.Dialog<ALRINOR.Zeno.AppCore.ConfirmationDialogViewModel>().Cancel.Execute(null);
			Assert.False(refused.Result);
			var kept = check(0.5);
			LayerJobTests.Dialog<ALRINOR.Zeno.AppCore.ConfirmationDialogViewModel>().Apply.Execute(null);
			Assert.True(kept.Result);
		}
	}
}
