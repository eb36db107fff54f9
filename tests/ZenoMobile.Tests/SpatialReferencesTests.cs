using System;
using System.IO;
using ALRINOR.Zeno;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.SpatialReferences;
using ALRINOR.Zeno.SurveyComputations;
using ALRINOR.Zeno.Utilities;
using Xunit;

namespace ZenoMobile.Tests
{
	public class SpatialReferencesTests
	{
		static readonly ISpatialReferenceFactory Factory = new SpatialReferenceFactoryClass();

		static ISpatialReference Geographic(int datumCode, string name)
		{
			return Factory.CreateGeographicCoordinateSystem(name, Factory.GetDatumByType(datumCode));
		}

		static ISpatialReference Utm33N()
		{
			IProjection prj = Factory.CreateProjection((int)alrinorProjectionType.alrinorUTMProjection);
			var utm = (IUTMProjection)prj;
			utm.ZoneNumber = 33;
			utm.Hemisphere = alrinorHemisphere.alrinorNorthernHemisphere;
			return Factory.CreateProjectedCoordinateSystem("WGS 84 / UTM zone 33N", prj, (IGeographicCoordinateSystem)Geographic(6326, "WGS 1984"));
		}

		static IPoint Point(alrinorPointType type, double x, double y, double z, ISpatialReference sr)
		{
			var pt = new PointClass();
			pt.SetCoordinates(type, x, y, z);
			((_IGeometry)pt).SpatialReference = sr;
			return pt;
		}

		[Fact]
		public void WgsPointProjectsToUtm33NAndBack()
		{
			var wgs = Geographic(6326, "WGS 1984");
			var pt = Point(alrinorPointType.alrinorPointTypeGeographicEllipsoidal, 13.4, 52.5, 100, wgs);
			var utm = Utm33N();
			((_IGeometry)pt).Project(utm);
			Assert.Equal(391390.731, pt.X, 2);
			Assert.Equal(5817855.241, pt.Y, 2);
			Assert.Equal(100.0, pt.Z, 6);
			Assert.Equal(alrinorPointType.alrinorPointTypeProjectedEllipsoidal, pt.Type);

			// Within its own system the point turns geographic (entering coordinates does this).
			var geographic = (IPoint)((IClone)pt).Clone();
			geographic.Project(alrinorPointType.alrinorPointTypeGeographicEllipsoidal, utm);
			Assert.Equal(13.4, geographic.X, 9);
			Assert.Equal(52.5, geographic.Y, 9);

			((_IGeometry)pt).Project(wgs);
			Assert.Equal(13.4, pt.X, 9);
			Assert.Equal(52.5, pt.Y, 9);
		}

		[Fact]
		public void ReceiverLongitudeLatitudeHeightProjectsAsAnArray()
		{
			// As the NovAtel device projects a GGA position: lon, lat, height in; x, y, z out.
			double[] arrPointIn = { 13.4, 52.5, 100 };
			double[] arrResult = new double[3];
			CoordUtil.GetGeographicCoordinateSystemForWGS84().Project(alrinorPointType.alrinorPointTypeGeographicEllipsoidal,
				alrinorPointType.alrinorPointTypeProjected | alrinorPointType.alrinorPointTypeEllipsoidalHeight,
				Utm33N(), null, arrPointIn, arrResult);
			Assert.Equal(391390.731, arrResult[0], 2);
			Assert.Equal(5817855.241, arrResult[1], 2);
			Assert.Equal(100.0, arrResult[2], 6);
		}

		[Fact]
		public void BursaWolfShiftsGeocentricCoordinatesBothWays()
		{
			// EPSG Guidance Note 7-2, position vector example: WGS 72 -> WGS 84.
			var wgs72 = Geographic(6322, "WGS 72");
			var wgs84 = Geographic(6326, "WGS 1984");
			var bursaWolf = new BursaWolfTransformationClass();
			var trf = (IDatumTransformation)bursaWolf;
			trf.Datum1 = wgs72.Datum;
			trf.Datum2 = wgs84.Datum;
			trf.TransformationDirection = alrinorTransformationDirection.alrinorTransformForward;
			bursaWolf.SetParameters(0, 0, 4.5, 0, 0, 0.554, 0.219);

			var pt = Point(alrinorPointType.alrinorPointTypeCartesianEllipsoidal, 3657660.66, 255768.55, 5201382.11, wgs72);
			pt.Project(alrinorPointType.alrinorPointTypeCartesianEllipsoidal, wgs84, trf);
			Assert.InRange(pt.X, 3657660.77, 3657660.79);
			Assert.InRange(pt.Y, 255778.42, 255778.44);
			Assert.InRange(pt.Z, 5201387.74, 5201387.76);

			pt.Project(alrinorPointType.alrinorPointTypeCartesianEllipsoidal, wgs72, trf);
			Assert.Equal(3657660.66, pt.X, 6);
			Assert.Equal(5201382.11, pt.Z, 6);
		}

		[Fact]
		public void GridBasedTransformationShiftsThroughItsModelOrSaysItCannot()
		{
			var nzgd49 = Geographic(6272, "NZGD49");
			var nzgd2000 = Geographic(6167, "NZGD2000");
			var bursaWolf = new BursaWolfTransformationClass();
			var trf = (IDatumTransformation)bursaWolf;
			trf.Datum1 = nzgd49.Datum;
			trf.Datum2 = nzgd2000.Datum;
			IGridBasedTransformationModel model = new AlrinorCSCSModelClass();
			model.Dataset = "/usr/share/proj/nzgd2kgrid0005.gsb"; // NTv2, from PROJ's data
			((IGridBasedTransformation)trf).Model = model;

			var pt = Point(alrinorPointType.alrinorPointTypeGeographicEllipsoidal, 174.78, -41.3, 0, nzgd49);
			pt.Project(alrinorPointType.alrinorPointTypeGeographicEllipsoidal, nzgd2000, trf);
			double east = (pt.X - 174.78) * 111320 * Math.Cos(41.3 * Math.PI / 180), north = (pt.Y + 41.3) * 110900;
			Assert.InRange(Math.Sqrt(east * east + north * north), 150, 250);
			pt.Project(alrinorPointType.alrinorPointTypeGeographicEllipsoidal, nzgd49, trf);
			Assert.Equal(174.78, pt.X, 8);

			string csc = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".csc");
			File.WriteAllBytes(csc, new byte[64]);
			try
			{
				model.Dataset = csc;
				Assert.False(model.IsValid());
				Assert.ThrowsAny<Exception>(() => pt.Project(alrinorPointType.alrinorPointTypeGeographicEllipsoidal, nzgd2000, trf));
			}
			finally
			{
				File.Delete(csc);
			}
		}

		[Fact]
		public void GeoidModelTurnsEllipsoidalIntoOrthometricHeights()
		{
			// A 2 x 2 grid over 50..55 N, 10..15 E in the GTX layout the .gem models use.
			string gem = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".gem");
			using (var w = new BinaryWriter(File.Create(gem)))
			{
				void Big(byte[] b) { Array.Reverse(b); w.Write(b); }
				foreach (double d in new[] { 50.0, 10.0, 5.0, 5.0 })
					Big(BitConverter.GetBytes(d));
				Big(BitConverter.GetBytes(2));
				Big(BitConverter.GetBytes(2));
				foreach (float n in new[] { 40f, 42f, 44f, 46f })
					Big(BitConverter.GetBytes(n));
			}
			try
			{
				IGeoidModel model = new AlrinorGeoidModelClass();
				model.Dataset = gem;
				Assert.True(model.IsValid());
				IGeoid geoid = new GeoidClass();
				geoid.DefineEx(model.Name, model);
				var wgs = Geographic(6326, "WGS 1984");
				((IVerticalDatum)wgs.Datum).Geoid = geoid;

				var pt = Point(alrinorPointType.alrinorPointTypeGeographicEllipsoidal, 12.5, 52.5, 100, wgs);
				pt.Project(alrinorPointType.alrinorPointTypeGeographicOrthometric, wgs);
				Assert.Equal(57.0, pt.Z, 6);
				Assert.Equal(alrinorPointType.alrinorPointTypeGeographicOrthometric, pt.Type);
			}
			finally
			{
				File.Delete(gem);
			}
		}

		[Fact]
		public void SpatialReferenceAndTransformationReloadEqualFromTheirStringsAndStreams()
		{
			var utm = Utm33N();
			var copy = Factory.LoadSpatialReferenceFromString(Factory.SaveSpatialReferenceToString(utm));
			Assert.Equal("WGS 84 / UTM zone 33N", copy.Name);
			Assert.True(((IClone)utm).IsEqual((IClone)copy));
			Assert.False(((IClone)utm).IsEqual((IClone)Geographic(6326, "WGS 1984")));

			var stm = new StreamClass();
			StmUtil.SaveObject(stm, (IPersistStream)utm);
			stm.Seek(0, 0, out ulong _);
			StmUtil.LoadObject(stm, "ALRINOR.Zeno.SpatialReferences.dll", out object stored);
			Assert.True(((IClone)utm).IsEqual((IClone)(ISpatialReference)(ProjectedCoordinateSystemClass)stored));

			var mb = new MolodenskyBadekasTransformationClass();
			var trf = (IDatumTransformation)mb;
			trf.Name = "MB";
			trf.Datum1 = Factory.GetDatumByType(6326);
			trf.Datum2 = Factory.GetDatumByType(6277);
			mb.SetParameters(3900000, 300000, 5000000, -446.448, 125.157, -542.06, -0.1502, -0.247, -0.8421, 20.4894);
			var back = (IMolodenskyBadekasTransformation)Factory.LoadDatumTransformationFromString(Factory.SaveDatumTransformationToString(trf));
			back.GetParameters(out double x0, out _, out _, out double tx, out _, out _, out _, out _, out double rz, out double ppm);
			Assert.Equal(new[] { 3900000, -446.448, -0.8421, 20.4894 }, new[] { x0, tx, rz, ppm });
			Assert.Equal(6277, ((IDatumTransformation)back).Datum2.Code);
		}

		[Fact]
		public void UnitsConvertWithinTheirKindOnly()
		{
			IScalarReferenceFactory units = new ScalarReferenceFactoryClass();
			var usFoot = units.GetScalarReferenceByType((int)alrinorScalarReferenceType.alrinorUnitUSSurveyFeet);
			var metre = units.GetScalarReferenceByType((int)alrinorScalarReferenceType.alrinorUnitMeters);
			Assert.Equal(1200.0 / 3937.0, usFoot.Convert(1, metre), 12);
			var degree = units.GetScalarReferenceByType((int)alrinorScalarReferenceType.alrinorUnitDegrees);
			var grad = units.GetScalarReferenceByType((int)alrinorScalarReferenceType.alrinorUnitGrads);
			Assert.Equal(200.0, degree.Convert(180, grad), 9);
			Assert.ThrowsAny<Exception>(() => metre.Convert(1, degree));
		}

		[Fact]
		public void InstalledCatalogServesSetsAndDefaultTransformations()
		{
			string appData = Path.Combine(Path.GetTempPath(), "zeno-sr-" + Guid.NewGuid().ToString("N"));
			string data = Path.Combine(FindRoot(), "stubs", "native", "spatialreferences", "data");
			foreach (string file in Directory.GetFiles(data, "*.xml", SearchOption.AllDirectories))
			{
				string target = Path.Combine(appData, "Alrinor Geosystems", "Zeno", Path.GetRelativePath(data, file));
				Directory.CreateDirectory(Path.GetDirectoryName(target));
				File.Copy(file, target);
			}
			// The native side reads the process environment, which Environment.SetEnvironmentVariable
			// does not change on Linux.
			setenv("ZENO_APPDATA", appData, 1);
			try
			{
				((ISpatialReferenceFactory3)Factory).Reload();
				var root = Factory.GetSpatialReferenceSet("");
				Assert.Null(root.ParentSet);
				Assert.NotNull(root.GetSubSets().Next());
				var bng = Factory.GetSpatialReferenceSet("Europe/United Kingdom").GetSpatialReferenceByName("British National Grid");
				Assert.Equal(27700, bng.Code);

				var osgb = bng.Datum;
				var trf = Factory.GetDatumTransformationSet(osgb).GetDefaultDatumTransformation(Factory.GetDatumByType(6326));
				var pt = Point(alrinorPointType.alrinorPointTypeGeographicEllipsoidal, -1.5, 53.0, 0, Geographic(6326, "WGS 1984"));
				((_IGeometry)pt).Project(bng, trf);
				// The same place on OSGB36 with the EPSG 1314 parameters: about 100 m from the
				// WGS84 coordinates projected without a shift.
				var noShift = Point(alrinorPointType.alrinorPointTypeGeographicEllipsoidal, -1.5, 53.0, 0, Geographic(6326, "WGS 1984"));
				((_IGeometry)noShift).Project(bng);
				double d = Math.Sqrt(Math.Pow(pt.X - noShift.X, 2) + Math.Pow(pt.Y - noShift.Y, 2));
				Assert.InRange(d, 80, 150);

				root.SaveSpatialReference(Utm33N());
				((ISpatialReferenceFactory3)Factory).Reload();
				Assert.Equal(33, ((IUTMProjection)((IProjectedCoordinateSystem)Factory.GetSpatialReferenceSet("").GetSpatialReferenceByName("WGS 84 / UTM zone 33N")).Projection).ZoneNumber);
			}
			finally
			{
				unsetenv("ZENO_APPDATA");
				((ISpatialReferenceFactory3)Factory).Reload();
				Directory.Delete(appData, true);
			}
		}

		[System.Runtime.InteropServices.DllImport("libc")]
		static extern int setenv(string name, string value, int overwrite);

		[System.Runtime.InteropServices.DllImport("libc")]
		static extern int unsetenv(string name);

		static string FindRoot()
		{
			string dir = AppContext.BaseDirectory;
			while (!File.Exists(Path.Combine(dir, "ZenoMobile.csproj")))
				dir = Path.GetDirectoryName(dir);
			return dir;
		}

		[Fact]
		public void TpsSetupOrientsOnAKnownPointAndComputesTheTarget()
		{
			ITPSSetup setup = new TPSSetupClass();
			setup.Point = Point(alrinorPointType.alrinorPointTypeProjectedOrthometric, 1000, 2000, 50, null);
			setup.InstrumentHeight = 1.5;

			// A known point due east seen at Hz = 30 degrees: the orientation is 60 degrees.
			ITPSMeasurement orientation = new TPSMeasurementClass();
			orientation.SetObservations(Math.PI / 6, Math.PI / 2, 100, alrinorTPSObservationUsageType.alrinorTPSObservationUsageTypeOrientation);
			orientation.Target.Point = Point(alrinorPointType.alrinorPointTypeProjectedOrthometric, 1100, 2000, 51.5, null);
			setup.Measurements.Add(orientation);
			setup.ComputeOrientation();

			// Hz = 60 degrees -> azimuth 120 degrees; V = 80 degrees over 50 m.
			ITPSMeasurement meas = new TPSMeasurementClass();
			meas.SetObservations(Math.PI / 3, 80 * Math.PI / 180, 50, alrinorTPSObservationUsageType.alrinorTPSObsTypeMeasuredPoint);
			((ITPSTarget)meas.Target).PrismHeight = 0.2;
			setup.ComputeTargetPoint(meas);
			var target = meas.Target.Point;
			double horizontal = 50 * Math.Sin(80 * Math.PI / 180), azimuth = 120 * Math.PI / 180;
			Assert.Equal(1000 + horizontal * Math.Sin(azimuth), target.X, 9);
			Assert.Equal(2000 + horizontal * Math.Cos(azimuth), target.Y, 9);
			Assert.Equal(50 + 1.5 + 50 * Math.Cos(80 * Math.PI / 180) - 0.2, target.Z, 9);
		}
	}
}
