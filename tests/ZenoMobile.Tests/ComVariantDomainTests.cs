using System;
using ALRINOR.Zeno.GeoDatabase;
using Xunit;

namespace ZenoMobile.Tests
{
	public class ComVariantDomainTests
	{
		[Fact]
		public void NumericDomainKeepsItsBoundsAndValidatesBetweenThem()
		{
			INumericDomain range = new NumericDomainClass();
			range.MinValue = 2.5;
			range.MaxValue = 10;
			Assert.Equal(2.5, Convert.ToDouble(range.MinValue));
			Assert.Equal(10.0, Convert.ToDouble(range.MaxValue));
			var domain = (IDomain)range;
			Assert.True(domain.Validate(7));
			Assert.False(domain.Validate(1.0));
			Assert.False(domain.Validate(10.5));
		}
	}
}
