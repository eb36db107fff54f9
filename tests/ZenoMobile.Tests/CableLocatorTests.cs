using System;
using ALRINOR.Zeno.Measuring.CableDetectors;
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
	}
}
