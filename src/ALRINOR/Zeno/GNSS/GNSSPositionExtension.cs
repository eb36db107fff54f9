/*
 * Converts a position into a point carrying a geographic spatial reference and standard
 * deviations. The reference is created on first use and then shared by every later call.
 */
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.SpatialReferences;

namespace ALRINOR.Zeno.GNSS
{
  public static class GNSSPositionExtension
  {
    private static ISpatialReference m_SpatialRefWGS84 = null;

    public static IPoint ToPoint(this IGNSSPosition gnssPos, IPoint pt = null)
    {
      IPoint outPt = null;
      if (gnssPos != null)
      {
        // Fills the caller's point when one is given, otherwise a new one. A null position returns
        // null and leaves a given point untouched.
        outPt = pt != null ? pt : new PointClass();
        if (null == m_SpatialRefWGS84)
        {
          SpatialReferenceFactoryClass factory = new SpatialReferenceFactoryClass();
          var datumWgs84 = (IDatum)(factory as _ISpatialReferenceFactory).GetDatumByType(6326).QueryInterface<IClone>().Clone();
          m_SpatialRefWGS84 = (factory as _ISpatialReferenceFactory).CreateGeographicCoordinateSystem("WGS 1984", datumWgs84);
        }
        outPt.SpatialReference = m_SpatialRefWGS84;
        var unit = outPt.SpatialReference.XYUnit.ConversionFactor;
        // Longitude and latitude are divided by the reference's XY unit factor, so a factor of 0.5
        // turns 10 into 20; height is passed unchanged.
        outPt.SetCoordinates(alrinorPointType.alrinorPointTypeGeographicEllipsoidal, gnssPos.Longitude / unit, gnssPos.Latitude / unit, gnssPos.Height );
        // This cast throws InvalidCastException when the position does not also implement the
        // quality interface.
        var quality = (IGNSSPositionQuality)gnssPos;
        outPt.QueryInterface<IPositionQuality>().SetStandardDeviations(quality.StdDevLongitude,quality.StdDevLatitude,quality.StdDevHeight);
      }
      return outPt;
    }
  }
}
