/*
 * Describes one tracked satellite by its number, elevation, azimuth and signal-to-noise ratio, all
 * plain integers stored without range checks. Setting the number also derives the GNSS system,
 * which Type reports, and the four-argument constructor goes through that setter so Type is
 * filled.
 */
using System;

namespace ALRINOR.Zeno.GNSS
{
  /// <summary>
  /// Satellite sky position and signal strength; the system is derived from the satellite number.
  /// </summary>
  internal class GNSSSatelliteInfo : IGNSSSatelliteInfo
  {
    int         m_nSatelliteNr;
    int         m_nSignalNoiseRatio;
    int         m_nAzimuth;
    int         m_nElevation;

    GNSSSystem  m_GNSSSystem;

    /// <summary>
    /// Elevation comes before azimuth in the arguments.
    /// </summary>
    public GNSSSatelliteInfo(int nSatNr, int nElev, int nAzi, int nSNR):this()
    {
      SatelliteNr = nSatNr;
      m_nAzimuth = nAzi;
      m_nElevation = nElev;
      m_nSignalNoiseRatio = nSNR;
    }

    /// <summary>
    /// Leaves the number at 0 and Type at the enum default until SatelliteNr is set.
    /// </summary>
    public GNSSSatelliteInfo()
    {
    }

    public int SatelliteNr
    {
      get
      {
        return m_nSatelliteNr;
      }
      // Ranges decide the system: 1 to 32 GPS, 33 to 64 WAAS, 65 to 96 GLONASS, everything else
      // eNone.
      set
      {
        m_nSatelliteNr = value;
        // For example 5 gives GPS, 40 gives SBAS, 70 gives Glonass, and 0 or 120 give Unknown.
        if (m_nSatelliteNr >= 1 && m_nSatelliteNr <= 32)
        {
          m_GNSSSystem = GNSSSystem.GPS; 
        }
        else if (m_nSatelliteNr >= 65 && m_nSatelliteNr <= 96)
        {
          m_GNSSSystem = GNSSSystem.Glonass;
        }
        else if (m_nSatelliteNr >= 33 && m_nSatelliteNr <= 64)
        {
          m_GNSSSystem = GNSSSystem.SBAS;
        }
        else
        {
          m_GNSSSystem = GNSSSystem.Unknown;
        }
      }
    }

    public int SignalNoiseRatio
    {
      get
        {
          return m_nSignalNoiseRatio;
        }
      set
      {
        m_nSignalNoiseRatio = value;
      }
    }

    public int Azimuth
    {
      get
      {
          return m_nAzimuth;
      }
      set
      {
          m_nAzimuth = value;
      }
    }

    public int Elevation
    {
      get
      {
          return m_nElevation;
      }
      set
      {
          m_nElevation = value;
      }
    }

    /// <summary>
    /// Read-only; it changes only through the SatelliteNr setter.
    /// </summary>
    public GNSSSystem Type
    {
        get
        {
            return m_GNSSSystem;
        }
    }
  }
}
