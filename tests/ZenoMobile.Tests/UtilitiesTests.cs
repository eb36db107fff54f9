using Xunit;

namespace ZenoMobile.Tests
{
	public class UtilitiesTests
	{
		[Fact]
		public void EquipmentIdAboveIntMaxValueReadsBackWithTheSameBits()
		{
			// Ids above int.MaxValue are stored as negative ints and read back with the same bits.
			Assert.True(ALRINOR.Zeno.SystemInfo.SetEquipmentId(0x80000005u));
			Assert.Equal(0x80000005u, ALRINOR.Zeno.SystemInfo.GetEquipmentId());
		}
	}
}
