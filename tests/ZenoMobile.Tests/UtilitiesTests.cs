using System.IO;
using System.Linq;
using System.Text;
using ALRINOR.Zeno.Utilities;
using Xunit;

namespace ZenoMobile.Tests
{
	public class UtilitiesTests
	{
		const string UtmPrj = "PROJCS[\"WGS_1984_UTM_Zone_32N\",GEOGCS[\"GCS_WGS_1984\",DATUM[\"D_WGS_1984\",SPHEROID[\"WGS_1984\",6378137.0,298.257223563]],PRIMEM[\"Greenwich\",0.0],UNIT[\"Degree\",0.0174532925199433]],PROJECTION[\"Transverse_Mercator\"],PARAMETER[\"False_Easting\",500000.0],PARAMETER[\"False_Northing\",0.0],PARAMETER[\"Central_Meridian\",9.0],PARAMETER[\"Scale_Factor\",0.9996],PARAMETER[\"Latitude_Of_Origin\",0.0],UNIT[\"Meter\",1.0]]";

		// The ASCII import detects the charset of the file, then reads it with that encoding.
		static string DetectAndRead(byte[] content, out string charset)
		{
			using (var fs = new MemoryStream(content))
			{
				var detector = new ALRINOR.Zeno.CharsetDetector.CharsetDetector();
				detector.Feed(fs);
				detector.DataEnd();
				charset = detector.Charset;
				fs.Position = 0;
				return new StreamReader(fs, Encoding.GetEncoding(detector.Charset), true).ReadToEnd();
			}
		}

		[Fact]
		public void CharsetOfImportedAsciiFileIsDetected()
		{
			const string text = "Name;X;Y\nMüller Straße;2600000.5;1200000.25\n";
			Assert.Equal(text, DetectAndRead(Encoding.UTF8.GetBytes(text), out var charset));
			Assert.Equal("UTF-8", charset);
			Assert.Equal(text, DetectAndRead(Encoding.Latin1.GetBytes(text), out charset));
			Assert.Equal("ISO-8859-1", charset);
			Assert.Equal("Name;X;Y\n", DetectAndRead(Encoding.ASCII.GetBytes("Name;X;Y\n"), out charset));
			Assert.Equal("ASCII", charset);
			Assert.Equal(text, DetectAndRead(Encoding.Unicode.GetPreamble().Concat(Encoding.Unicode.GetBytes(text)).ToArray(), out charset));
			Assert.Equal("UTF-16LE", charset);
		}

		[Fact]
		public void CharsetDetectionFailsOnEmptyFileAndOnTruncatedUtf8()
		{
			var detector = new ALRINOR.Zeno.CharsetDetector.CharsetDetector();
			detector.Feed(new MemoryStream());
			detector.DataEnd();
			Assert.Null(detector.Charset);

			// A multi-byte character cut off at the end is not UTF-8.
			var bytes = Encoding.UTF8.GetBytes("abc€");
			detector = new ALRINOR.Zeno.CharsetDetector.CharsetDetector();
			detector.Feed(bytes, 0, bytes.Length - 1);
			detector.DataEnd();
			Assert.Equal("ISO-8859-1", detector.Charset);
		}

		[Fact]
		public void EquipmentIdAndSerialOfAPlainDeviceComeFromPreferencesAndBuildSerial()
		{
			Assert.False(ALRINOR.Zeno.SystemInfo.IsAlrinorDevice());
			// Ids above int.MaxValue are stored as negative ints and read back with the same bits.
			Assert.True(ALRINOR.Zeno.SystemInfo.SetEquipmentId(0x80000005u));
			Assert.Equal(0x80000005u, ALRINOR.Zeno.SystemInfo.GetEquipmentId());
			Assert.True(ALRINOR.Zeno.SystemInfo.SetEquipmentId(4711));
			Assert.Equal(4711u, ALRINOR.Zeno.SystemInfo.GetEquipmentId());
			// Serial "unknown": "unkn" XOR "own" packed little-endian is 0x6E05191A, above
			// 9999999, so only its low 23 bits are kept.
			Assert.Equal(0x05191Au, ALRINOR.Zeno.SystemInfo.GetSerialNumber());
		}

		[Fact]
		public void WktOfPrjFileIsParsed()
		{
			var parsed = WellKnownTextParser.Parse(UtmPrj);
			var pcs = Assert.IsType<WktProjectedCoordinateSystem>(Assert.Single(parsed));
			Assert.Equal("WGS_1984_UTM_Zone_32N", pcs.Name);
			Assert.Equal("Transverse_Mercator", pcs.Projection.Name);
			Assert.Equal("9.0", pcs.Parameters.Single(p => p.Name == "Central_Meridian").Value);
			Assert.Equal(298.257223563, pcs.GeographicCoordinateSystem.Datum.Spheroid.InverseFlattening);
			Assert.Equal(1.0, pcs.Unit.ConversionFactor);
			var again = Assert.IsType<WktProjectedCoordinateSystem>(Assert.Single(WellKnownTextParser.Parse(pcs.ToWkt())));
			Assert.Equal(pcs.ToWkt(), again.ToWkt());
		}
	}
}
