/*
 * Holds phase center corrections for the L1 and L2 bands together with the azimuth and elevation
 * intervals they are sampled at. The data comes either from a database record or from the interval
 * setters followed by SetCorrections per band, and GetCorrections returns those lists as stored.
 * GetNGSStandardCorrections derives a 19-entry list per band from the stored one and caches it on
 * the first call that meets its conditions.
 */
using System;
using System.Collections.Generic;
using ALRINOR.Zeno.Data;

namespace ALRINOR.Zeno.GNSS
{
    #region Class: GNSSAzimuthElevationDependentPCV
    internal class GNSSAzimuthElevationDependentPCV : IGNSSAzimuthElevationDependentPCV, IGNSSPhaseCenterVariations
    {
        #region Member Variables
        short m_nAzimuthInterval, m_nElevationInterval;
        List<double> m_lstL1Corrections, m_lstL2Corrections;
        #endregion // Member Variables

        #region Constructors
        public GNSSAzimuthElevationDependentPCV() { }
        public GNSSAzimuthElevationDependentPCV(
            AlrinorMdbAntennaTypeRecord mdbRecord
            )
        {
            m_nAzimuthInterval = mdbRecord.nAzimuthInterval;
            m_nElevationInterval = mdbRecord.nElevationInterval;
            m_lstL1Corrections = mdbRecord.lstL1Corrections;
            m_lstL2Corrections = mdbRecord.lstL2Corrections;
        }
        #endregion // Constructors
        #region IGNSSPhaseCenterVariations members
        public GNSSPhaseCenterVariationType Type
        {
            get { return GNSSPhaseCenterVariationType.AzimuthElevationDependent; }
        }
        #endregion

        #region IGNSSAzimuthElevationDependentPCV Members

        public short AzimuthInterval
        {
            get { return m_nAzimuthInterval; }
            set { m_nAzimuthInterval = value; }
        }

        public short ElevationInterval
        {
            get { return m_nElevationInterval; }
            set { m_nElevationInterval = value; }
        }

        /// <summary>
        /// Keeps the caller's list reference without copying, so later edits to that list show
        /// through; only L1 and L2 are accepted and any other type throws.
        /// </summary>
        public void SetCorrections(
            GNSSAntennaType Type,
            List<double> lstCorrections)
        {
            if (Type == GNSSAntennaType.L1)
                m_lstL1Corrections = lstCorrections;
            else if (Type == GNSSAntennaType.L2)
                m_lstL2Corrections = lstCorrections;
            else
                throw new Exception("GNSSAntennaType not supported");
        }

        /// <summary>
        /// Returns null for a band whose list was never set.
        /// </summary>
        public void GetCorrections(
            GNSSAntennaType Type,
            out List<double> lstCorrections)
        {
            if (Type == GNSSAntennaType.L1)
                lstCorrections = m_lstL1Corrections;
            else if (Type == GNSSAntennaType.L2)
                lstCorrections = m_lstL2Corrections;
            else
                throw new Exception("GNSSAntennaType not supported");
        }


        /// <summary>
        /// Per-band caches built by GetNGSStandardCorrections; null until the conditions there are
        /// first met.
        /// </summary>
        List<double> m_lstNGSStandardCorrectionsL1 = null, m_lstNGSStandardCorrectionsL2 = null;
        /// <summary>
        /// The cache is built only while empty, when the band's list has at least 19 entries and
        /// ElevationInterval is 5, and it takes the first 19 entries. For example the AS10 table
        /// (19 values, interval 5) is copied whole, while an interval of 10 returns null. The
        /// band's list must be set before a first call since Count is read on it, and a later
        /// SetCorrections does not rebuild a cache already built.
        /// </summary>
        public void GetNGSStandardCorrections(
            GNSSAntennaType Type,
            out List<double> lstCorrections)
        {
            if (Type == GNSSAntennaType.L1)
            {
                if (m_lstNGSStandardCorrectionsL1 == null && m_lstL1Corrections.Count >= 19 && ElevationInterval == 5)
                {
                    m_lstNGSStandardCorrectionsL1 = new List<double>();
                    for (int i = 0; i < 19; i++)
                        m_lstNGSStandardCorrectionsL1.Add(m_lstL1Corrections[i]);
                }
                lstCorrections = m_lstNGSStandardCorrectionsL1;
            }
            else if (Type == GNSSAntennaType.L2)
            {
                if (m_lstNGSStandardCorrectionsL2 == null && m_lstL2Corrections.Count >= 19 && ElevationInterval == 5)
                {
                    m_lstNGSStandardCorrectionsL2 = new List<double>();
                    for (int i = 0; i < 19; i++)
                        m_lstNGSStandardCorrectionsL2.Add(m_lstL2Corrections[i]);
                }
                lstCorrections = m_lstNGSStandardCorrectionsL2;
            }
            else
                throw new Exception("GNSSAntennaType not supported");
        }

        #endregion

    }
    #endregion // Class: GNSSAzimuthElevationDependentPCV
}
