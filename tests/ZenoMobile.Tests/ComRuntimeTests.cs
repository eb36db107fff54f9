using System;
using System.Runtime.InteropServices;
using ALRINOR.Zeno;
using Xunit;

namespace ZenoMobile.Tests
{
	public class ComRuntimeTests
	{
		[Fact]
		public void StreamKeepsWhatIsWrittenAndSeeksBack()
		{
			var stream = new StreamClass();
			uint written, read;
			ulong pos;
			stream.Write(new byte[] { 1, 2, 3, 4 }, 4, out written);
			stream.Seek(0, 1, out pos);
			Assert.Equal(4ul, pos);
			stream.Seek(1, 0, out pos);
			var back = new byte[3];
			stream.Read(back, 3, out read);
			Assert.Equal(3u, read);
			Assert.Equal(new byte[] { 2, 3, 4 }, back);
		}

		[Fact]
		public void QueryInterfaceReusesItsWrapperAndRefusesForeignInterfaces()
		{
			var stream = new StreamClass();
			var seq = stream.QueryInterface<ISequentialStream>();
			Assert.NotNull(seq);
			Assert.Same(seq, stream.QueryInterface<ISequentialStream>());
			Assert.Same(stream, ((ComObjectRoot)seq).QueryInterface<StreamClass>());
			Assert.False(((ComObjectRoot)stream).TryCast<IPersistStream>());
			Assert.Throws<COMException>(() => stream.QueryInterface<IClone>());
		}
	}
}
