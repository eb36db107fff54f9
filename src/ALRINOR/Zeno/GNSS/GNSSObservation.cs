/*
 * Holds one observation's values: time, satellite counts, system, solution type, dilution figures,
 * antenna height and antenna. Its properties store and return each value unchanged, with no checks
 * or derived values.
 */
using ALRINOR.Zeno.GNSS.NMEA;
using System;

namespace ALRINOR.Zeno.GNSS
{
  internal class GNSSObservation : IGNSSObservation, IGNSSPositionDOP
  {
    DateTime            m_dtObsTime;
    uint                m_lObsTimeStatic;
    int                 m_lNumTrackedSatellites;
    int                 m_lNumVisibleSatellites;
    GNSSSystemFlag      m_SystemFlag;
    GNSSSolutionType    m_Solution;

    /// <summary>
    /// The dilution values and antenna height start as NaN, so an unset value differs from a real
    /// zero. NaN is unequal even to itself, so test for it with double.IsNaN.
    /// </summary>
    double              m_dHDOP = double.NaN;
    double              m_dPDOP = double.NaN;
    double              m_dVDOP = double.NaN;
    double              m_dGDOP = double.NaN;
    double              m_dTDOP = double.NaN;
    double              m_dAntennaHeight = double.NaN;

    /// <summary>
    /// Each instance starts with its own antenna object built from a fixed code, so Antenna stays
    /// non-null unless a caller sets it to null.
    /// </summary>
    IGNSSAntenna        m_AntennaInfo = new GNSSAntenna(GNSSAntennaCode.eRTK_42_1_INTICO_V3);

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

    public GNSSSystemFlag System
    {
        get
        {
            return m_SystemFlag;
        }
        set
        {
            m_SystemFlag = value;
        }
    }

    public GNSSSolutionType Solution
    {
        get
        {
            return m_Solution;
        }
        set
        {
            m_Solution = value;
        }
    }

    public double AntennaHeight
    {
        get
        {
            return m_dAntennaHeight;
        }
        set
        {
            m_dAntennaHeight = value;    
        }
    }

    public uint ObsTimeStatic
    {
        get
        {
            return m_lObsTimeStatic;
        }
        set
        {
            m_lObsTimeStatic = value;
        }
    }

    /// <summary>
    /// This is backed by the single observation time field; there is no separate end time.
    /// </summary>
    public DateTime ObsStartTime
    {
        get
        {
            return m_dtObsTime;
        }
        set
        {
            m_dtObsTime = value;
        }
    }

    /// <summary>
    /// The used-satellite count is stored in the tracked-satellites field.
    /// </summary>
    public int NumUsedSatellites
    {
        get
        {
            return m_lNumTrackedSatellites;
        }
        set
        {
            m_lNumTrackedSatellites = value;
        }
    }

    public int NumVisibleSatellites
    {
        get
        {
            return m_lNumVisibleSatellites;
        }
        set
        {
            m_lNumVisibleSatellites = value;
        }
    }

    public IGNSSAntenna Antenna
    {
        get
        {
            return m_AntennaInfo;
        }
        set
        {
            m_AntennaInfo = value;
        }
    }
  }
}
