/*
 * Holds one GNSS fix: longitude and latitude in radians, height, geoid undulation, solution type
 * and time, plus DOP values, satellite counts, differential correction data and standard
 * deviations. A fix is filled from an NMEA GGA message, where degrees become radians and the
 * undulation is added to the height, or from a GSA message, which supplies DOP values only, or
 * piece by piece through the setters. ToGGAMessage reverses the GGA mapping for any IGNSSPosition.
 * Project turns the stored fix into a WGS 1984 geographic point kept by the instance and lets that
 * point project itself into the caller's spatial reference. Clone goes through the copy
 * constructor.
 */
using System;
using ALRINOR.Zeno.GNSS.NMEA;

using ALRINOR.Zeno.SpatialReferences;
using ALRINOR.Zeno;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.Utilities;

namespace ALRINOR.Zeno.GNSS
{
  /// <summary>
  /// Position in radians with quality figures; coordinate writes go through m_objLock, while DOP,
  /// info and deviation fields are set without it.
  /// </summary>
  internal class GNSSPosition : IGNSSPosition, IGNSSPositionInfo, IGNSSPositionDOP, IGNSSPositionQuality, ICloneable
  {
    #region members
    /// <summary>
    /// Multiplying radians by this factor gives degrees and dividing degrees by it gives radians,
    /// e.g. 0.7854 rad * 57.2958 ≈ 45°.
    /// </summary>
    const double c_dRadToDegFactor = 180 / Math.PI;

    /// <summary>
    /// Static, so the first Project call on any instance creates it and every later instance reuses
    /// it.
    /// </summary>
    static ISpatialReference  m_CrdSysWGS84 = null;  // geographic coordinate system for lon/lat/height to model coordinate reduced only
    /// <summary>
    /// Per-instance working point, built on the first Project call and overwritten on each later
    /// call.
    /// </summary>
    IPoint                    m_Pt;

    /// <summary>
    /// Taken by the coordinate, time and type setters, SetCoordinates and the conversion in
    /// Project; every getter reads without it.
    /// </summary>
    object                    m_objLock = new object();
    double                    m_dLongitude = double.NaN;
    double                    m_dLatitude = double.NaN;
    /// <summary>
    /// Ellipsoidal when built from a GGA message with a known undulation, because the constructor
    /// adds the undulation to the GGA height.
    /// </summary>
    double                    m_dHeight = double.NaN;
    /// <summary>
    /// Lets ToGGAMessage and Project convert between the stored height and a height above the
    /// geoid; NaN means no conversion is possible.
    /// </summary>
    double                    m_dGeoidUndulation = double.NaN;

    /// <summary>
    /// All five DOP values stay NaN until a message or a setter supplies them.
    /// </summary>
    double                    m_dHDOP = double.NaN;
    double                    m_dPDOP = double.NaN;
    double                    m_dVDOP = double.NaN;
    double                    m_dGDOP = double.NaN;
    double                    m_dTDOP = double.NaN;

    byte                      m_nNumberOfUsedSatellites;
    byte                      m_nNumberOfTrackedSatellites;
    DateTime                  m_dtPositionTime;
    GNSSSolutionType          m_ePositionType;
    string                    m_strReferenceStationId;
    double                    m_dAgeOfDeifferentialCorrection = double.NaN;

    double                    m_dStdDevLongitude = double.NaN;
    double                    m_dStdDevLatitude  = double.NaN;
    double                    m_dStdDevHeight    = double.NaN;
    #endregion members

    #region lifetime
    public GNSSPosition()
    {}

    /// <summary>
    /// Copies coordinates, geoid undulation, time, type, DOPs, satellite counts, station id,
    /// correction age and deviations.
    /// </summary>
    public GNSSPosition(GNSSPosition otherPos)
    {
      // Only this instance's lock is taken; the fields of otherPos are read directly.
      lock (m_objLock)
      {
        m_dLongitude = otherPos.m_dLongitude;
        m_dLatitude = otherPos.m_dLatitude;
        m_dHeight = otherPos.m_dHeight;
        m_dGeoidUndulation = otherPos.m_dGeoidUndulation;
        m_nNumberOfUsedSatellites = otherPos.m_nNumberOfUsedSatellites;
        m_nNumberOfTrackedSatellites = otherPos.m_nNumberOfTrackedSatellites;
        m_strReferenceStationId = otherPos.m_strReferenceStationId;
        m_dAgeOfDeifferentialCorrection = otherPos.m_dAgeOfDeifferentialCorrection;
        m_dtPositionTime = otherPos.m_dtPositionTime;
        m_ePositionType = otherPos.m_ePositionType;
        m_dHDOP = otherPos.m_dHDOP;
        m_dPDOP = otherPos.m_dPDOP;
        m_dVDOP = otherPos.m_dVDOP;
        m_dGDOP = otherPos.m_dGDOP;
        m_dTDOP = otherPos.m_dTDOP;
        m_dStdDevLongitude = otherPos.m_dStdDevLongitude;
        m_dStdDevLatitude  = otherPos.m_dStdDevLatitude;
        m_dStdDevHeight    = otherPos.m_dStdDevHeight;
      }
    }

    /// <summary>
    /// Only HDOP is taken from the message, so the other DOP values, the satellite counts and the
    /// station id keep their defaults.
    /// </summary>
    public GNSSPosition(IGGAMessage ggaMsg)
    {
      lock (m_objLock)
      {
        // GGA angles are in degrees, e.g. 45 / 57.2958 ≈ 0.7854 rad.
        m_dLongitude = ggaMsg.Longitude / c_dRadToDegFactor;
        m_dLatitude = ggaMsg.Latitude / c_dRadToDegFactor;
        // GGA height is above the geoid, so adding the undulation gives the ellipsoidal height,
        // e.g. 100 + 47 = 147; when the undulation is NaN the GGA height is kept as it is.
        m_dHeight = double.IsNaN(ggaMsg.GeoidUndulation) ? ggaMsg.Height : (ggaMsg.Height + ggaMsg.GeoidUndulation);
        m_dGeoidUndulation = ggaMsg.GeoidUndulation;
        m_dtPositionTime = ggaMsg.PositionTime;
        m_ePositionType = GNSSSolutionType.Unknown;
        m_dHDOP = ggaMsg.HDOP;

        // Solution types without a case stay eNone.
        switch (ggaMsg.PositionSolution)
                {
          // WAAS maps to RealTimeCode, and RTK float and rover both map to RealTimePhaseFloat;
          // DifferentialGPSFix has no case, so a RealTimeCode fix written by ToGGAMessage comes
          // back here as Unknown.
          case NMEAPosSolutionType.RTKFixedSolution:  m_ePositionType = GNSSSolutionType.RealTimePhaseFixed;      break;
          case NMEAPosSolutionType.WAASSolution:      m_ePositionType = GNSSSolutionType.RealTimeCode;       break;
          case NMEAPosSolutionType.RTKFloatingSolution:  m_ePositionType = GNSSSolutionType.RealTimePhaseFloat;      break;
          case NMEAPosSolutionType.RTKRoverSolution:  m_ePositionType = GNSSSolutionType.RealTimePhaseFloat;      break;
          case NMEAPosSolutionType.GPSFix:     m_ePositionType = GNSSSolutionType.Navigated;  break;
        }
      }
    }

    /// <summary>
    /// Only HDOP, PDOP and VDOP are set; coordinates stay NaN.
    /// </summary>
    public GNSSPosition(IGSAMessage gsaMsg)
    {
      SetDOPValues(gsaMsg);
    }
    #endregion lifetime

    #region methods
    /// <summary>
    /// GDOP and TDOP keep their previous values; no lock is taken.
    /// </summary>
    public void SetDOPValues(IGSAMessage gsaMsg)
    {
      m_dHDOP = gsaMsg.HDOP;
      m_dPDOP = gsaMsg.PDOP;
      m_dVDOP = gsaMsg.VDOP;
    }

    /// <summary>
    /// The parameter order is H, V, T, P, G, which differs from the field order, so positional
    /// callers must follow this signature.
    /// </summary>
    public void SetDOPValues(double dHDOP, double dVDOP, double dTDOP, double dPDOP, double dGDOP)
    {
      m_dHDOP = dHDOP;
      m_dVDOP = dVDOP;
      m_dTDOP = dTDOP;
      m_dPDOP = dPDOP;
      m_dGDOP = dGDOP;
    }    

    /// <summary>
    /// All five values are written under one lock, so Project, which reads them under the same
    /// lock, sees either the old set or the new one, never a mix; angles must be in radians.
    /// </summary>
    public void SetCoordinates(GNSSSolutionType eType, double dLon, double dLat, double dHeight, double dGeoid)
    {
      lock (m_objLock)
      {
        m_dLongitude = dLon;
        m_dLatitude = dLat;
        m_dHeight = dHeight;
        m_ePositionType = eType;
        m_dGeoidUndulation = dGeoid;
      }
    }

    /// <summary>
    /// Written without the lock, like the DOP setters.
    /// </summary>
    public void SetStandardDeviations(double dStdDevLon, double dStdDevLat, double dStdDevHeight)
    {
      m_dStdDevLongitude = dStdDevLon;
      m_dStdDevLatitude = dStdDevLat;
      m_dStdDevHeight = dStdDevHeight ;
    }

    /// <summary>
    /// Builds a GGA message; coordinates are converted from radians to degrees.
    /// </summary>
    public static IGGAMessage ToGGAMessage(IGNSSPosition pos)
    {
      GGAMessage ggaMsg = new GGAMessage();

            switch (pos.Type)
            {
        case GNSSSolutionType.Navigated: ggaMsg.PositionSolution = NMEAPosSolutionType.GPSFix; break;
        case GNSSSolutionType.RealTimeCode:
        case GNSSSolutionType.RealTimeWideAreaCode:     ggaMsg.PositionSolution = NMEAPosSolutionType.DifferentialGPSFix;  break;
        case GNSSSolutionType.PostProcessedPhaseFloat:
        case GNSSSolutionType.RealTimePhaseFloat:      ggaMsg.PositionSolution = NMEAPosSolutionType.RTKFloatingSolution; break;
        case GNSSSolutionType.PostProcessedPhaseFixed:
        case GNSSSolutionType.RealTimePhaseFixed:      ggaMsg.PositionSolution = NMEAPosSolutionType.RTKFixedSolution; break;
        // Unknown and every other unlisted type become NoFix.
        default:                           ggaMsg.PositionSolution = NMEAPosSolutionType.NoFix;       break;
      }
      
      ggaMsg.PositionTime = pos.Time;
      ggaMsg.Latitude = pos.Latitude * c_dRadToDegFactor;
      ggaMsg.Longitude = pos.Longitude * c_dRadToDegFactor;
      // Geoid undulation is known only for this class; for others the height passes through
      // unchanged.
      double dGeoid = (pos is GNSSPosition) ? ((pos as GNSSPosition).m_dGeoidUndulation) : double.NaN;
      // Reverses the GGA constructor: a stored 147 with an undulation of 47 is written as 100,
      // with 47 as the separation.
      ggaMsg.Height = double.IsNaN(dGeoid) ? pos.Height : (pos.Height - dGeoid);
      ggaMsg.GeoidUndulation = dGeoid;

      // A position without DOP data leaves HDOP at the value the new GGAMessage starts with.
      if (pos is IGNSSPositionDOP)
      {
        ggaMsg.HDOP = (pos as IGNSSPositionDOP).HDOP;
      }

      // Positions without satellite info report 5, and any count below 5 is raised to 5.
      var numUsedSats = (pos is IGNSSPositionInfo) ? (pos as IGNSSPositionInfo).NumberOfUsedSatellites : 5;   // some softwares/conconfimatories react strangely when number of used satellites is zero
      // For example 3 is sent as 5, while 8 stays 8.
      ggaMsg.NumUsedSatellites = numUsedSats < 5 ? 5 : numUsedSats;

      return ggaMsg;
    }

    /// <summary>
    /// Any exception while inspecting the geoid counts as no valid geoid.
    /// </summary>
    private bool IsGeoidValid(ISpatialReference SpatialRef)
    {
      bool bValid = false;
      try
      {
        // A null reference gives false without touching Datum.
        if (SpatialRef != null)
        {
          IGeoid geoid = SpatialRef.Datum.Geoid;
          if (geoid != null)
          {
            // An offset geoid counts as valid when its average separation is a number; any other
            // type needs a model object that reports itself valid.
            if (geoid.Type == alrinorGeoidModelType.alrinorGeoidModelTypeOffset)
            {
              bValid = !Double.IsNaN(geoid.AverageGeoidSeparation);
            }
            else
            {
              IGeoidModel geodModel = geoid.GeoidModel;
              bValid = (geodModel != null && geodModel.IsValid());
            }
          }
        }
      }
      catch { }
      return bValid;
    }
    #endregion methods

    #region ICloneable
    public object Clone()
    {
      // The copy constructor does not copy m_Pt, so the clone builds its own working point on its
      // first Project call.
      return new GNSSPosition(this);
    }
    #endregion ICloneable

    #region IGNSSPosition
    /// <summary>
    /// Radians; the getter reads without the lock.
    /// </summary>
    public double Longitude
    {
      get
      {
        return m_dLongitude;
      }
      set
      {
        lock (m_objLock)
        {
          m_dLongitude = value;
        }
      }
    }

    public double Latitude
    {
      get
      {
        return m_dLatitude;
      }
      set
      {
        lock (m_objLock)
        {
          m_dLatitude = value;
        }
      }
    }

    public double Height
    {
      get
      {
        return m_dHeight;
      }
      set
      {
        lock (m_objLock)
        {
          m_dHeight = value;
        }
      }
    }

    public DateTime Time
    {
      get
      {
        return m_dtPositionTime;
      }
      set
      {
        lock (m_objLock)
        {
          m_dtPositionTime = value;
        }
      }
    }

    public GNSSSolutionType Type
    {
      get
      {
        return m_ePositionType;
      }
      set
      {
        lock (m_objLock)
        {
          m_ePositionType = value;
        }
      }
    }

    /// <summary>
    /// Pt receives the result and must not be null; the shared WGS 1984 point m_Pt is created on
    /// first use.
    /// </summary>
    public void Project(alrinorPointType eType, ISpatialReference SpatialRef, IDatumTransformation Trf, IPoint Pt)
    {
      // The result is written into Pt, so the caller must supply it.
      if (Pt == null)
      {
        throw new Exception("Invalid parameter.");
      }

      if (m_Pt == null)
      {
        m_Pt = new PointClass();
        if (m_CrdSysWGS84 == null)
        {
          m_CrdSysWGS84 = CoordUtil.GetGeographicCoordinateSystemForWGS84();
        }
        m_Pt.SpatialReference = m_CrdSysWGS84;
      }
      // Computed once; it decides both the target height kind and how the stored height is handed
      // to the point.
      bool bGeoidValid = IsGeoidValid(SpatialRef);
      // A geodetic request is resolved to lat/long or grid depending on whether SpatialRef is
      // geographic, and gains a height kind when a height exists.
      if (eType == alrinorPointType.alrinorPointTypeGeographic)
      {
        // A geographic request with a projected SpatialRef becomes a projected request; a
        // geographic SpatialRef keeps it geographic.
        eType = trycast<IGeographicCoordinateSystem>.obj(SpatialRef) ? alrinorPointType.alrinorPointTypeGeographic : alrinorPointType.alrinorPointTypeProjected;
        if (!Double.IsNaN(m_dHeight))
        {
          // The target gets an orthometric height when the geoid is valid, when no transformation
          // is given, or when the transformation is orthometric; only a non-orthometric
          // transformation without a valid geoid gives an ellipsoidal height. A NaN height adds no
          // height kind.
          if (bGeoidValid || Trf == null || Trf.HeightKind == alrinorHeightKind.alrinorHeightKindOrthometric)
          {
            eType |= alrinorPointType.alrinorPointTypeOrthometricHeight; // circular: means height is in same reference frame as geoid separation
          }
          else
          {
            eType |= alrinorPointType.alrinorPointTypeEllipsoidalHeight;
          }
        }
      }
	  lock (m_objLock)
      {
        double dHeight = m_dHeight;
        alrinorPointType ePointType = alrinorPointType.alrinorPointTypeGeographic;
        // Without a valid geoid or an orthometric transformation the undulation is subtracted; if
        // that undulation is NaN the height becomes NaN.
        if (!Double.IsNaN(dHeight))
        {
          // The stored height goes in as ellipsoidal when a valid geoid or an orthometric
          // transformation can handle it; otherwise it is reduced to a height above the geoid,
          // e.g. 147 - 47 = 100.
          if (bGeoidValid || (Trf != null && Trf.HeightKind == alrinorHeightKind.alrinorHeightKindOrthometric))
          {
            ePointType |= alrinorPointType.alrinorPointTypeEllipsoidalHeight;
          }
          else
          {
            dHeight = m_dHeight - m_dGeoidUndulation;               // subtract to get orthometric height
            ePointType |= alrinorPointType.alrinorPointTypeOrthometricHeight; 
          }
        }
        // m_Pt carries the WGS 1984 geographic reference, so the radians are converted to degrees
        // here.
        m_Pt.SetCoordinates(ePointType, m_dLongitude * c_dRadToDegFactor, m_dLatitude * c_dRadToDegFactor, dHeight);
        // Runs inside the lock because m_Pt is reused by every call on this instance.
        m_Pt.Project(eType, SpatialRef, Trf, Pt);
      }
    }
    #endregion IGNSSPosition

    #region IGNSSPositionDOP
    /// <summary>
    /// None of the DOP setters takes the lock.
    /// </summary>
    public double HDOP
    {
        get
        {
            return m_dHDOP;
        }
        set
        {
            m_dHDOP = value;
        }
    }

    public double PDOP
    {
        get
        {
            return m_dPDOP;
        }
        set
        {
            m_dPDOP = value;
        }
    }

    public double VDOP
    {
        get
        {
            return m_dVDOP;
        }
        set
        {
            m_dVDOP = value;
        }
    }

    public double GDOP
    {
        get
        {
            return m_dGDOP;
        }
        set
        {
            m_dGDOP = value;
        }
    }

    public double TDOP
    {
        get
        {
            return m_dTDOP;
        }
        set
        {
            m_dTDOP = value;
        }
    }
    #endregion IGNSSPositionDOP

    #region IGNSSPositionInfo
    public string ReferenceStationId
    {
      get
      {
        return m_strReferenceStationId;
      }
      set
      {
        m_strReferenceStationId = value;
      }
    }

    public double AgeOfDifferentialCorrections
    {
      get
      {
        return m_dAgeOfDeifferentialCorrection;
      }
      set
      {
        m_dAgeOfDeifferentialCorrection = value;
      }
    }

    /// <summary>
    /// A byte, so counts run 0 to 255; it stays 0 until set, and ToGGAMessage raises anything below
    /// 5 to 5.
    /// </summary>
    public byte NumberOfUsedSatellites
    {
      get
      {
        return m_nNumberOfUsedSatellites;
      }
      set
      {
        m_nNumberOfUsedSatellites = value;
      }
    }

    public byte NumberOfTrackedSatellites
    {
      get
      {
        return m_nNumberOfTrackedSatellites;
      }
      set
      {
        m_nNumberOfTrackedSatellites = value;
      }
    }
    #endregion IGNSSPositionInfo

    /// <summary>
    /// Standard deviations stay NaN until set and are written without the lock.
    /// </summary>
    public double StdDevLongitude
    {
        get
        {
            return m_dStdDevLongitude;
        }
        set
        {
            m_dStdDevLongitude = value;
        }
    }

    public double StdDevLatitude
    {
        get
        {
            return m_dStdDevLatitude;
        }
        set
        {
            m_dStdDevLatitude = value;
        }
    }

    public double StdDevHeight
    {
        get
        {
            return m_dStdDevHeight;
        }
        set
        {
            m_dStdDevHeight = value;
        }
    }

    /// <summary>
    /// Horizontal deviation combines both components, e.g. 0.03 and 0.04 give 0.05; NaN in either
    /// gives NaN.
    /// </summary>
    public double StdDevPos2D
    {
        get 
        {
           return Math.Sqrt(m_dStdDevLongitude * m_dStdDevLongitude + m_dStdDevLatitude * m_dStdDevLatitude);
        }
    }

    /// <summary>
    /// Adds the height term to the horizontal figure, e.g. 0.05 and 0.12 give 0.13; NaN in any part
    /// gives NaN.
    /// </summary>
    public double StdDevPos3D
    {
        get 
        {
            double dStdDev2D = StdDevPos2D;
            return Math.Sqrt(dStdDev2D * dStdDev2D + m_dStdDevHeight * m_dStdDevHeight);
        }
    }
  }
}
