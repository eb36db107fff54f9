/*
 * Checks that a projection file survives a round trip through CoordUtil (its WKT is read into a
 * spatial reference, written back and parsed again) and that a vertical shift given in feet
 * becomes a geoid separation in metres.
 */
using System.IO;
using System.Linq;
using ALRINOR.Zeno;
using ALRINOR.Zeno.SpatialReferences;
using ALRINOR.Zeno.Utilities;
using Xunit;

namespace ZenoMobile.Tests
{
	public class CoordUtilTests
	{
		/// <summary>
		/// UTM zone 32N on WGS 84 with central meridian 9 degrees; both tests write it to a file,
		/// the second with a vertical system appended after a comma.
		/// </summary>
		const string Utm32N = "PROJCS[\"WGS_1984_UTM_Zone_32N\",GEOGCS[\"GCS_WGS_1984\",DATUM[\"D_WGS_1984\",SPHEROID[\"WGS_1984\",6378137.0,298.257223563]],PRIMEM[\"Greenwich\",0.0],UNIT[\"Degree\",0.0174532925199433]],PROJECTION[\"Transverse_Mercator\"],PARAMETER[\"False_Easting\",500000.0],PARAMETER[\"False_Northing\",0.0],PARAMETER[\"Central_Meridian\",9.0],PARAMETER[\"Scale_Factor\",0.9996],PARAMETER[\"Latitude_Of_Origin\",0.0],UNIT[\"Meter\",1.0]]";

		[Fact]
		public void PrjOfALayerBecomesASpatialReferenceAndIsWrittenBack()
		{
			string dir = Directory.CreateTempSubdirectory().FullName;
			string prj = Path.Combine(dir, "in.prj"), back = Path.Combine(dir, "out.prj");
			File.WriteAllText(prj, Utm32N);

			ISpatialReference sr = CoordUtil.ConvertWktToAlrinorSpatialReference(prj);
			Assert.NotNull(sr);
			Assert.True(trycast<IProjectedCoordinateSystem>.obj(sr));

			Assert.True(CoordUtil.ConvertAlrinorSpatialReferenceToWkt(sr, back));
			var pcs = WellKnownTextParser.Parse(File.ReadAllText(back)).OfType<WktProjectedCoordinateSystem>().Single();
			// InvariantCulture parses the written parameter text with a point decimal whatever the
			// current culture; the central meridian must come back as 9 to nine decimals.
			Assert.Equal(9.0, double.Parse(pcs.Parameters.Single(p => p.Name == "Central_Meridian").Value, System.Globalization.CultureInfo.InvariantCulture), 9);
		}

		[Fact]
		public void VerticalShiftInFeetIsReadAsMetresOfGeoidSeparation()
		{
			string prj = Path.Combine(Directory.CreateTempSubdirectory().FullName, "in.prj");
			// heights in US survey feet, 10 ft above the ellipsoid
			File.WriteAllText(prj, Utm32N + ",VERTCS[\"Unknown\",VDATUM[\"Unknown\"],PARAMETER[\"Vertical_Shift\",10.0],PARAMETER[\"Direction\",1.0],UNIT[\"Foot_US\",0.3048006096012192]]");

			ISpatialReference sr = CoordUtil.ConvertWktToAlrinorSpatialReference(prj);
			// 10 ft times 0.3048006096012192 m per foot is 3.048006096 m, compared to six
			// decimals.
			Assert.Equal(3.048006, sr.Datum.Geoid.AverageGeoidSeparation, 6);
		}
	}
}
