using ALRINOR.Zeno;
using Xunit;

namespace ZenoMobile.Tests
{
	public class StmUtilTests
	{
		[Fact]
		public void MissingObjectIsSavedAsItsSlotAndLoadsBackAsNullLeavingTheRestInPlace()
		{
			var stm = new StreamClass();
			uint written, read;
			ulong pos;
			StmUtil.SaveObject(stm, null);
			stm.Write(new byte[] { 7, 8 }, 2, out written);
			stm.Seek(0, 0, out pos);
			object obj = new object();
			StmUtil.LoadObject(stm, "ALRINOR.Zeno.SpatialReferences.dll", out obj);
			Assert.Null(obj);
			var next = new byte[2];
			stm.Read(next, 2, out read);
			Assert.Equal(new byte[] { 7, 8 }, next);
		}
	}
}
