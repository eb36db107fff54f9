using System;
using ALRINOR.Zeno;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.SpatialReferences;
using Xunit;

namespace ZenoMobile.Tests
{
	public class GeometryWrapperTests
	{
		static IPoint Pt(double x, double y)
		{
			var pt = new PointClass();
			pt.SetCoordinates(alrinorPointType.alrinorPointTypeProjected, x, y);
			return pt;
		}

		[Fact]
		public void PolylineLengthAndPolygonAreaThroughTheWrappers()
		{
			var line = new PolylineClass();
			var linePts = (IPointCollection)line;
			linePts.AddPoint(Pt(0, 0));
			linePts.AddPoint(Pt(3, 4));
			linePts.AddPoint(Pt(3, 10));
			Assert.Equal(3, linePts.NumPoints);
			Assert.Equal(11.0, line.Length, 9);

			var polygon = new PolygonClass();
			var ring = (IPointCollection)polygon;
			foreach (var pt in new[] { Pt(0, 0), Pt(4, 0), Pt(4, 5), Pt(0, 5) })
				ring.AddPoint(pt);
			Assert.Equal(20.0, ((IArea)polygon).Area, 9);
		}

		[Fact]
		public void PointCloneIsEqualButSeparate()
		{
			var pt = Pt(2, 3);
			var copy = (IPoint)((IClone)pt).Clone();
			Assert.True(((IClone)pt).IsEqual((IClone)copy));
			copy.X = 7;
			Assert.Equal(2.0, pt.X);
		}
	}
}
