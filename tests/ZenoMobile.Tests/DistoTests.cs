using System;
using ALRINOR.Zeno.Disto.Devices;
using Xunit;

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
	}
}
