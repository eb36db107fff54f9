/*
 * Detects carrier-phase cycle slips for each satellite and frequency, and shifts each phase
 * reading by a whole-cycle offset so it stays close to the code range expressed in cycles.
 * AdjustCycles keeps one SatInfo per key in a dictionary. It compares the current code-minus-phase
 * difference with the one stored on the previous call. When the jump exceeds a bound that grows
 * with elapsed time, it recomputes the offset and reports loss of lock. Reset clears all stored
 * state, so the next call for each key starts fresh.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using log4net;

namespace ALRINOR.Zeno.GNSS.Utilities
{
    #region Cycle slip detection


    class CycleSlipDetector
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// State kept between calls for one satellite and frequency; NaN fields mean no observation
        /// has been stored yet.
        /// </summary>
        internal class SatInfo
        {
            public byte byPrnID;
            public SatelliteSystem eSatSys;

            public double m_dLastObsTime = double.NaN;
            public double dDiffToCode = double.NaN;
            public double dPhaseAdjustment = double.NaN;

            public SatInfo()
            {
            }

            public SatInfo(SatelliteSystem SatSys, byte SatID)
            {
                byPrnID = SatID;
                eSatSys = SatSys;
            }
        }

        private const double SECONDS_PEER_WEEK = 604800;    //1 Week = 604800 seconds

        // index of dictionary:  SatelliteSystem | PRN Id | Frequency
        //                       GLONASS, 15     1         11111111 
        private Dictionary<int, SatInfo> m_dicSatInfo = new Dictionary<int, SatInfo>();


        /// <summary>
        /// Constructor
        /// </summary>
        public CycleSlipDetector()
        {
        }

        /// <summary>
        /// Reset all recorded status information
        /// </summary>
        public void Reset()
        {
            m_dicSatInfo.Clear();
        }

        public void AdjustCycles(SatelliteSystem eSatSys, byte bySatID,
                                 GNSSTime obsTime,
                                 FrequencyType eFreqType,
                                 sbyte byGlonassChannelNo,
                                 double dRange,
                                 ref double dPhase,
                                 out bool bLossOfLock)
        {
            // Set before the try block so the caller gets false on the SBAS early return or if an
            // exception is swallowed.
            bLossOfLock = false;

            try
            {
                //we do not detect SBAS.
                if (eSatSys == SatelliteSystem.SBAS)
                {
                    return;
                }

                //2. Get SatInfo, if there is no it, add one.
                SatInfo satInfo = null;

                // Packs system, PRN and frequency into one key; for example system 1, PRN 5 and
                // frequency 2 give 65536 + 1280 + 2 = 66818. A frequency value above 255 would
                // overlap the PRN bits.
                int nKey = (((int)eSatSys) << 16) | (bySatID << 8) | ((int)eFreqType);

                if (!m_dicSatInfo.TryGetValue(nKey, out satInfo))
                {
                    satInfo = new SatInfo(eSatSys, bySatID);
                    m_dicSatInfo.Add(nKey, satInfo);
                }

                //3. Convert Phase to Range
                double dWaveLength = FrequencyManager.GetWaveLength(eSatSys, eFreqType, byGlonassChannelNo);


                // Applies the offset from earlier epochs before comparing. On the first call the
                // offset is NaN, so the raw phase is used.
                double dReceivedPhase = dPhase;
                if (!double.IsNaN(satInfo.dPhaseAdjustment))
                {
                    dReceivedPhase += satInfo.dPhaseAdjustment;
                }

                double dPhase2Code = (dRange / dWaveLength) - dReceivedPhase;


                //4. check whether there is clips
                bool bIsClipped = false;
                // Continuous GPS time in seconds; for example week 2 and 1500 ms give 1209601.5.
                double dObsTime = obsTime.unGPSweek * SECONDS_PEER_WEEK + obsTime.ulGPSMilliSeconds / 1000.0;

                if (!double.IsNaN(satInfo.dDiffToCode))
                {
                    double dNormalCodeDiffBetweenEpolchs = satInfo.dDiffToCode - dPhase2Code;

                    // The tolerance is 6 cycles per elapsed second. For epochs 1 s apart, a change
                    // of 7 in the difference counts as a slip.
                    double dMaxiumDynamicOffsetPeerEpolch = double.IsNaN(satInfo.m_dLastObsTime)
                                                                ? 0
                                                                : 6*(dObsTime - satInfo.m_dLastObsTime);

                    // 6 meter seems more safe for some move
                    if ((dNormalCodeDiffBetweenEpolchs > dMaxiumDynamicOffsetPeerEpolch)
                        || (dNormalCodeDiffBetweenEpolchs < -dMaxiumDynamicOffsetPeerEpolch))
                    {
                        bLossOfLock = bIsClipped = true;
                        log.Info(string.Format("Cycle slip on satellite {0}/{1} detected.", eSatSys, bySatID));
                    }
                }

                //5. Adjust the cycles
                if (bIsClipped || double.IsNaN(satInfo.dDiffToCode))
                {
                    // Chooses the largest whole-cycle offset not above code minus phase. For
                    // example, range/λ = 100.7 and phase = 20.2 give an offset of 80 and a stored
                    // difference of 0.5.
                    satInfo.dPhaseAdjustment = Math.Floor((dRange / dWaveLength) - dPhase);
                    satInfo.dDiffToCode = (dRange / dWaveLength) - dPhase - satInfo.dPhaseAdjustment;
                }
                else
                {
                    // Storing the latest difference means the next epoch is checked against this
                    // one, so slow drift is not flagged.
                    satInfo.dDiffToCode = dPhase2Code;
                }

                //2. save the time stamp
                satInfo.m_dLastObsTime = dObsTime;

                // The caller receives the phase shifted by the current whole-cycle offset.
                dPhase = dPhase + satInfo.dPhaseAdjustment;


            }
            catch (Exception )
            {
            }
        }
    }
    #endregion

}
