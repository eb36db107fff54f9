/*
 * Parses binary receiver messages and converts the supported kinds into record objects. Read
 * checks the three sync bytes and takes the 16-bit message ID at offset 4. It builds the matching
 * message object and has it parse itself. ConvertTo then maps iono/UTC, range observations, and
 * ephemeris or almanac messages into records, using the tracking-status decoder and lookup-table
 * index helpers along the way. Every converter writes into one static record per kind and returns
 * that same instance, so the next conversion of that kind overwrites what an earlier caller holds.
 * Observation conversion also keeps cycle-slip state and per-satellite slip counts across calls.
 */
using System;
using System.Reflection;
using System.Collections.Generic;

using log4net;

using ALRINOR.Zeno.GNSS.Utilities;

namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// Every member is static, so all callers share the record instances, the slip detector and the
    /// slip-count dictionary declared below.
    /// </summary>
    internal class NovatelBinaryMsgFormat
    {
        #region Members

        #region Nested Definitions
        /// <summary>
        /// Holds one field per bit field of the packed 32-bit channel tracking status word, each
        /// already shifted down to start at bit 0. The two ConvertChannelTrackingStatus overloads
        /// define the bit positions.
        /// </summary>
        public struct ChannelTrackingStatus
        {
            public byte byTrackingState;
            public sbyte sbySVChannelNumber;
            public bool bPhaseLockFlag;
            public bool bParityKnownFlag;
            public bool bCodeLockedFlag;
            public byte byCorrelatorSpacing;
            public byte bySatelliteSystem;
            public bool bGroupingFlag;
            public byte bySignalType;
            public bool bForwardErrorCorrection;
            public bool bPrimaryL1Channel;
            public bool bChannelAssignement;
        }

        /// <summary>
        /// Signal type field (bits 21-25) of the channel tracking status, per satellite system.
        /// </summary>
        public enum SignalType : byte
        {
            /// <summary>
            /// Numbers repeat across systems; for example 0 is the L1 C/A entry for GPS, GLONASS,
            /// SBAS, BeiDou and QZSS alike. A raw signal type therefore only means something
            /// together with the satellite system, which is why ConvertSatelliteRangeMessage
            /// switches on the system before it switches on this value.
            /// </summary>
            GPSL1CA = 0,
            GPSL2P = 5,
            GPSL5 = 6,
            GPSL2PY = 9,
            GPSL5Q = 14,
            GPSL1C = 16,
            GPSL2C = 17,
            GLONASSL1CA = 0,
            GLONASSL2CA = 1,
            GLONASSL1P = 4,
            GLONASSL2P = 5,
            SBASL1CA = 0,
            SBASL5 = 6,
            GALILEOE1 = 2,
            BEIDOU_B1I = 0,
            QZSS_L1CA = 0,
            QZSS_L5Q = 14,
            QZSS_L2C = 17,
            Reserved = 31
        }
        #endregion

        #region Constants

        /// <summary>
        /// The Galileo converters subtract this from the header's GPS week. For example, a header
        /// week of 2200 gives 1176.
        /// </summary>
        private const ushort GPS_WEEKS_AT_GST_REFTIME = 1024;

        /// <summary>
        /// These are upper limits for SplitInBytes, counted in LSB units rather than physical
        /// units. The negative limit is the negated value, so the range is symmetric.
        /// </summary>
        private const double MAX_VALUE_3_BYTES_SIGNED = 8388607;    // ((1 << 23) - 1)
        private const double MAX_VALUE_4_BYTES_SIGNED = 2147483647; // ((1UL << 31) - 1)

        /// <summary>
        /// Dividing a polynomial coefficient by its LSB gives the integer count that SplitInBytes
        /// packs into bytes.
        /// </summary>
        private const double LSB_IONO_COEFF_A1 = 8.881784197001252e-16;     // (1.0 / (1UL << 50))
        private const double LSB_IONO_COEFF_A0 = 9.313225746154785e-10;     // (1.0 / (1UL << 30))

        #endregion

        #region Constant Data

        /// <summary>
        /// CheckMessage compares these bytes against offsets 0, 1 and 2 of every incoming buffer.
        /// </summary>
        private static byte[] s_arrMessageSync = new byte[] { 0xAA, 0x44, 0x12 };

        /// <summary>
        /// This table is ascending and is searched by GetIndex, so the stored index is the first
        /// entry that is not below the value. A value above the last entry gives 16. The GPS and
        /// QZSS ephemeris converters both use it.
        /// </summary>
        private static double[] s_arrUraGPS = new double[] { 4.0, 7.84, 16.0, 32.49, 56.0, 127.69, 256.0, 
                                                             1024.0, 4096.0, 16384.0, 65536.0, 262144.0, 
                                                             1048576.0, 4194304.0, 16777216.0, 67108864.0 };

        /// <summary>
        /// There are 15 ascending bounds here, so GetIndex returns 0 to 15. A dURA above 6144.0
        /// yields 15.
        /// </summary>
        private static double[] s_arrUraBDS = new double[] { 2.4, 3.4, 4.85, 6.85, 9.65, 13.65, 24, 
                                                             48.0, 96.0, 192.0, 384.0, 768.0, 1536.0, 3072.0, 6144.0 };

        public static double[] s_arrLockTime = new double[] { 0.0, 16.0, 32.0, 64.0, 128.0, 256.0, 512.0, 1024.0,
                                                              2048.0, 4096.0, 8192.0, 16384.0, 32768.0, 65536.0, 131072.0, 262144.0 };

        /// <summary>
        /// These are pseudorange standard deviation bounds. The resulting index, 0 to 15, fits in
        /// the low nibble of byStdDev.
        /// </summary>
        public static double[] s_arrStdDev = new double[] { 0.02, 0.03, 0.045, 0.066, 0.099, 0.148, 0.22, 0.329,
                                                            0.491, 0.732, 1.092, 1.692, 2.43, 3.625, 5.409 };

        /// <summary>
        /// These are carrier-phase standard deviation bounds, in cycles. The resulting index, 0 to
        /// 15, goes into the high nibble of byStdDev.
        /// </summary>
        public static double[] s_arrCycle = new double[] { 0.00391, 0.00521, 0.00696, 0.00929, 0.01239, 0.01654, 
                                                           0.02208, 0.02947, 0.03933, 0.05249, 0.07006, 0.0935, 
                                                           0.1248, 0.16656, 0.2223 };
        #endregion

        #region Data


        /// <summary>
        /// A single detector is shared by every ConvertSatelliteRangeMessage call, so anything it
        /// keeps between AdjustCycles calls spans successive observation messages.
        /// </summary>
        private static CycleSlipDetector m_CycleSlipDetector = new CycleSlipDetector();
        /// <summary>
        /// Slip counts are keyed by (system &lt;&lt; 8) | satellite ID, so one count covers all
        /// frequencies of a satellite. Entries are added or replaced here but never cleared, so
        /// counts persist for the life of the process.
        /// </summary>
        private static Dictionary<short, byte> m_dicSlipCounts = new Dictionary<short, byte>();
        private static ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// There is one reusable record per output kind. Each converter overwrites the fields of
        /// its record and hands back that same object, so a caller must finish with a returned
        /// record before the next conversion of that kind. The two Galileo converters share one
        /// record between them.
        /// </summary>
        private static AlrinorMdbIonosphereUTCRecord m_mdbIonoUtc = new AlrinorMdbIonosphereUTCRecord();
        private static AlrinorMdbNewObservationRecord m_mdbObs = new AlrinorMdbNewObservationRecord();
        private static AlrinorMdbGPSEphemerisRecord m_mdbGPSEphemeris = new AlrinorMdbGPSEphemerisRecord();
        private static AlrinorMdbGlonassAlmanacRecord m_mdbGlonassAlmanac = new AlrinorMdbGlonassAlmanacRecord();
        private static AlrinorMdbGlonassEphemerisRecord m_mdbGlonassEphemeris = new AlrinorMdbGlonassEphemerisRecord();
        private static AlrinorMdbBDSEphemerisRecord m_mdbBDSEphemeris = new AlrinorMdbBDSEphemerisRecord();
        private static AlrinorMdbQZSSEphemerisRecord m_mdbQZSSEphemeris = new AlrinorMdbQZSSEphemerisRecord();
        private static AlrinorMdbGalileoEphemerisRecord m_mdbGalileoEphemeris = new AlrinorMdbGalileoEphemerisRecord();

        #endregion

        #endregion

        #region Methods

        #region Helpers

        /// <summary>
        /// Performs a linear search for the first element that is greater than or equal to dVal. If
        /// dVal exceeds every element, the result is the array length. For example, with
        /// s_arrUraGPS, 4.0 gives 0, 5.0 gives 1 and 100 gives 5. A NaN fails the comparison at
        /// once and gives 0.
        /// </summary>
        private static UInt16 GetIndex(ref double[] arrVal, double dVal)
        {
            UInt16 uIndex = 0;
            while ((uIndex < arrVal.Length) && (dVal > arrVal[uIndex]))
                uIndex++;

            return uIndex;
        }

        #endregion

        #region Convert

        #region Tracking Status

        /// <summary>
        /// Unpacks the 32-bit word by masking and shifting. For example, 0x00011C04 gives tracking
        /// state 4, channel 0, phase lock, parity known and code lock all set, correlator spacing 0
        /// and satellite system 1. Bits 28 to 30 are not read into any field.
        /// </summary>
        public static void ConvertChannelTrackingStatus(UInt32 ulChannelTrackingStatus, ref ChannelTrackingStatus cts)
        {
            cts.byTrackingState = (byte)(ulChannelTrackingStatus & 0x1F);
            // The channel number is five bits wide, so it is always 0 to 31 even though it is
            // stored in a signed byte.
            cts.sbySVChannelNumber = (sbyte)((ulChannelTrackingStatus & 0x3E0) >> 5);
            cts.bPhaseLockFlag = ((ulChannelTrackingStatus & 0x400) >> 10) != 0;
            cts.bParityKnownFlag = ((ulChannelTrackingStatus & 0x800) >> 11) != 0;
            cts.bCodeLockedFlag = ((ulChannelTrackingStatus & 0x1000) >> 12) != 0;
            cts.byCorrelatorSpacing = (byte)((ulChannelTrackingStatus & 0xE000) >> 13);
            cts.bySatelliteSystem = (byte)((ulChannelTrackingStatus & 0x70000) >> 16);
            cts.bGroupingFlag = ((ulChannelTrackingStatus & 0x00100000) >> 20) != 0;
            cts.bySignalType = (byte)((ulChannelTrackingStatus & 0x03E00000) >> 21);
            cts.bForwardErrorCorrection = ((ulChannelTrackingStatus & 0x04000000) >> 26) != 0;
            cts.bPrimaryL1Channel = ((ulChannelTrackingStatus & 0x08000000) >> 27) != 0;
            cts.bChannelAssignement = ((ulChannelTrackingStatus & 0x80000000) >> 31) != 0;
        }

        /// <summary>
        /// This is the reverse of the decoder. The output is zeroed first, then each field is
        /// masked to its width and ORed into place. Out-of-range fields are truncated rather than
        /// rejected, so a correlator spacing of 9 is encoded as 1. Bits 28 to 30 always come out as
        /// 0.
        /// </summary>
        public static void ConvertChannelTrackingStatus(ChannelTrackingStatus cts, ref UInt32 ulChannelTrackingStatus)
        {
            ulChannelTrackingStatus = 0;

            ulChannelTrackingStatus |= (uint)(cts.byTrackingState & 0x1F);
            ulChannelTrackingStatus |= (uint)((cts.sbySVChannelNumber & 0x1F) << 5);
            ulChannelTrackingStatus |= (uint)(cts.bPhaseLockFlag ? 0x400 : 0x00);
            ulChannelTrackingStatus |= (uint)(cts.bParityKnownFlag ? 0x800 : 0x00);
            ulChannelTrackingStatus |= (uint)(cts.bCodeLockedFlag ? 0x1000 : 0x00);
            ulChannelTrackingStatus |= (uint)((cts.byCorrelatorSpacing & 0x07) << 13);
            ulChannelTrackingStatus |= (uint)((cts.bySatelliteSystem & 0x07) << 16);
            ulChannelTrackingStatus |= (uint)(cts.bGroupingFlag ? 0x00100000 : 0x00);
            ulChannelTrackingStatus |= (uint)((cts.bySignalType & 0x1F) << 21);
            ulChannelTrackingStatus |= (uint)(cts.bForwardErrorCorrection ? 0x04000000 : 0x00);
            ulChannelTrackingStatus |= (uint)(cts.bPrimaryL1Channel ? 0x08000000 : 0x00);
            ulChannelTrackingStatus |= (uint)(cts.bChannelAssignement ? 0x80000000 : 0x00);
        }

        #endregion

        #region Ionosphere UTC
        /// <summary>
        /// Scales dValue into LSB units and rejects anything beyond ±dMaxValue, logging the error
        /// and returning false. Otherwise it writes the rounded integer as four little-endian
        /// two's-complement bytes into the caller's array, which must hold at least four bytes.
        /// When it returns false the array is left as it was.
        /// </summary>
        private static bool SplitInBytes(double dValue, double dlsb, double dMaxValue, byte[] arrBytes)
        {
            double dRealValue = dValue / dlsb;
            if (dRealValue < -dMaxValue)
            {
                log.Error(string.Format("NovatelMessageFormat::SplitInBytes overflow: {0} < {1}", 
                                        dRealValue, -dMaxValue));

                return false;
            }
            if (dRealValue > dMaxValue)
            {
                log.Error(string.Format("NovatelMessageFormat::SplitInBytes overflow: {0} > {1}",
                                        dRealValue, dMaxValue));

                return false;
            }

            // Math.Round defaults to round-half-to-even, so a scaled value of 2.5 becomes 2 and
            // 3.5 becomes 4.
            Int32 lValue = (Int32)Math.Round(dRealValue);

            // Each step stores the low byte and then shifts. For example, 1 becomes 01 00 00 00
            // and -1 becomes FF FF FF FF, because the right shift of a signed Int32 preserves the
            // sign.
            arrBytes[0] = (byte)(lValue & 0xFF);		lValue >>= 8;
            arrBytes[1] = (byte)(lValue & 0xFF);		lValue >>= 8;
            arrBytes[2] = (byte)(lValue & 0xFF);		lValue >>= 8;
            arrBytes[3] = (byte)(lValue & 0xFF);

            return true;
        }

        /// <summary>
        /// Fills the A0 and A1 byte fields of the shared iono/UTC record. A0 uses four bytes and A1
        /// uses three, and the array is reused between the two. For example, a dA0 of 1e-9 divided
        /// by 2^-30 is about 1.07, which rounds to 1 and is stored as 01 00 00 00.
        /// </summary>
        private static bool FillPolynomialCoefficient(double dA0, double dA1)
        {
            byte[] arrBytes = new byte[4];

            SplitInBytes(dA0, LSB_IONO_COEFF_A0, MAX_VALUE_4_BYTES_SIGNED, arrBytes);

            m_mdbIonoUtc.byA0_lsb0 = arrBytes[0];
            m_mdbIonoUtc.byA0_lsb1 = arrBytes[1];
            m_mdbIonoUtc.byA0_lsb2 = arrBytes[2];
            m_mdbIonoUtc.byA0_msb = arrBytes[3];

            // A1 is range-checked against the 24-bit limit, but SplitInBytes still writes four
            // bytes. Only the first three are copied out, which are the two's-complement low 24
            // bits.
            SplitInBytes(dA1, LSB_IONO_COEFF_A1, MAX_VALUE_3_BYTES_SIGNED, arrBytes);

            m_mdbIonoUtc.byA1_lsb0 = arrBytes[0];
            m_mdbIonoUtc.byA1_lsb1 = arrBytes[1];
            m_mdbIonoUtc.byA1_msb = arrBytes[2];

            // For a negative dA1 that rounds to a nonzero count, bit 23 is already set by two's
            // complement, so this OR changes nothing. It only alters the result when a small
            // negative value rounds to 0, which leaves 0x80 in the top byte.
            if (dA1 < 0)
                m_mdbIonoUtc.byA1_msb |= 0x80;

            return true;
        }

        /// <summary>
        /// Copies the header time and quantizes every ionosphere and UTC parameter into the integer
        /// fields of the shared record, then fills A0 and A1. The source is marked Valid on every
        /// call, regardless of the message content.
        /// </summary>
        private static void ConvertIonoUtcMessage(NovatelIonoUtcMessage Msg, out AlrinorMdbRecord Data)
        {
            m_mdbIonoUtc.RefTime = Msg.MsgHdr.MsgTime;

            m_mdbIonoUtc.eIonUtcSource = IonosphereSource.Valid;

            // Multiplying by 2^n expresses a coefficient in units of 2^-n. For example, dAlpha0 =
            // 1.1176e-8 times 2^30 is about 12.0, which is stored as 12. The signed byte cast only
            // keeps -128 to 127 faithfully.
            m_mdbIonoUtc.byAlpha0 = (sbyte)Math.Round(Msg.dAlpha0 * Math.Pow(2, 30));
            m_mdbIonoUtc.byAlpha1 = (sbyte)Math.Round(Msg.dAlpha1 * Math.Pow(2, 27));
            m_mdbIonoUtc.byAlpha2 = (sbyte)Math.Round(Msg.dAlpha2 * Math.Pow(2, 24));
            m_mdbIonoUtc.byAlpha3 = (sbyte)Math.Round(Msg.dAlpha3 * Math.Pow(2, 24));

            // Beta coefficients have coarse LSBs, so they are divided instead. For example, dBeta0
            // = 90112 divided by 2^11 gives 44.
            m_mdbIonoUtc.byBeta0 = (sbyte)Math.Round(Msg.dBeta0 / Math.Pow(2, 11));
            m_mdbIonoUtc.byBeta1 = (sbyte)Math.Round(Msg.dBeta1 / Math.Pow(2, 14));
            m_mdbIonoUtc.byBeta2 = (sbyte)Math.Round(Msg.dBeta2 / Math.Pow(2, 16));
            m_mdbIonoUtc.byBeta3 = (sbyte)Math.Round(Msg.dBeta3 / Math.Pow(2, 16));

            // Only the week number modulo 256 is kept. For example, week 2200 gives 152.
            m_mdbIonoUtc.byWnt = (byte)(Msg.ulRefWeek % 256);

            // The reference time is expressed in 4096-second units and truncated. For example,
            // 405504 / 4096 gives 99.
            m_mdbIonoUtc.byTot = (byte)(Msg.ulTot / Math.Pow(2, 12));

            m_mdbIonoUtc.byDn = (byte)Msg.ulDayNumber;

            m_mdbIonoUtc.byWnlsf = (byte)(Msg.ulRefWeekFuture % 256);

            // Leap-second counts are cast straight to a signed byte, with no scaling or range
            // check.
            m_mdbIonoUtc.byDeltaTls = (sbyte)Msg.lDeltaLeapSeconds;
            m_mdbIonoUtc.byDeltaTlsf = (sbyte)Msg.lDeltaLeapSecondsFuture;

            FillPolynomialCoefficient(Msg.dA0, Msg.dA1);

            Data = m_mdbIonoUtc;
        }
        #endregion

        #region Ephemeris
        /// <summary>
        /// Maps GPS ephemeris fields one to one into the shared record, narrowing most correction
        /// terms to float. Health is reduced to Healthy for 0 and UnHealthy for anything else.
        /// </summary>
        private static void ConvertGPSEphemerisMessage(NovatelGPSEphemerisMessage Msg, out AlrinorMdbRecord Data)
        {
            m_mdbGPSEphemeris.byPrnID = (byte)Msg.ulPRN;
            m_mdbGPSEphemeris.eSatelliteHealth = Msg.ulHealthStatus == 0 ? SatelliteHealthType.Healthy : SatelliteHealthType.UnHealthy;
            m_mdbGPSEphemeris.unGPSweek = (ushort)Msg.ulGPSWeek;
            // The user range accuracy becomes a table index. For example, 10.0 falls between 7.84
            // and 16.0 and gives index 2.
            m_mdbGPSEphemeris.unUserRangeAccuracy = GetIndex(ref s_arrUraGPS, Msg.dUserRangeAccuracy);
            m_mdbGPSEphemeris.unAntiSpoofingFlag = (ushort)Msg.lAntiSpoofing;
            // The alert flag, SV configuration and both L2 code fields are fixed values, not taken
            // from the message.
            m_mdbGPSEphemeris.unAlertFlag = 0;
            m_mdbGPSEphemeris.eSVConfig = SVConfiguration.SatelliteBlock2;
            m_mdbGPSEphemeris.eL2Code = P2CodeType.PCode;
            m_mdbGPSEphemeris.eL2PCode = 0;
            m_mdbGPSEphemeris.unIssueOfDataClock = (ushort)Msg.ulIssueOfDataClock;
            m_mdbGPSEphemeris.fTgd = (float)Msg.dEstimatedGroupDelay;
            m_mdbGPSEphemeris.dM0 = Msg.dMeanAnomalyOfRefTime;
            m_mdbGPSEphemeris.fDeltaN = (float)Msg.dMeanMotionDifference;
            m_mdbGPSEphemeris.dE = Msg.dExcentricity;
            // The message value is passed through Math.Sqrt before being stored. The BDS and
            // Galileo converters, by contrast, copy their dRootA unchanged.
            m_mdbGPSEphemeris.dSqrtA = Math.Sqrt(Msg.dRootSemiMajorAxis);
            m_mdbGPSEphemeris.dOmega0 = Msg.dRightAscension;
            m_mdbGPSEphemeris.dInclinationAngle = Msg.dInclinationAngleAtRefTime;
            m_mdbGPSEphemeris.dArgumentPerigee = Msg.dPerigeeArgument;
            m_mdbGPSEphemeris.fOmegaDot = (float)Msg.dRateOfRightAscension;
            m_mdbGPSEphemeris.fRateOfInclinationAngle = (float)Msg.dRateOfInclinationAngle;
            m_mdbGPSEphemeris.fCuc = (float)Msg.dLatitudeCosine;
            m_mdbGPSEphemeris.fCus = (float)Msg.dLatitudeSine;
            m_mdbGPSEphemeris.fCrc = (float)Msg.dOrbitRadiusCosine;
            m_mdbGPSEphemeris.fCrs = (float)Msg.dOrbitRadiusSine;
            m_mdbGPSEphemeris.fCic = (float)Msg.dInclinationCosine;
            m_mdbGPSEphemeris.fCis = (float)Msg.dInclinationSine;

            // Reference times are rounded half-to-even into whole seconds. For example, 345599.6
            // becomes 345600.
            m_mdbGPSEphemeris.ulToe = (UInt32)Math.Round(Msg.dRefTime);
            m_mdbGPSEphemeris.ulToc = (UInt32)Math.Round(Msg.dSVClockCorrection);

            m_mdbGPSEphemeris.fAf0 = (float)Msg.dClockAgingParamS;
            m_mdbGPSEphemeris.fAf1 = (float)Msg.dClockAgingParamSS;
            m_mdbGPSEphemeris.fAf2 = (float)Msg.dClockAgingParamSSS;

            Data = m_mdbGPSEphemeris;
        }
        #endregion

        #region Glonass Almanac
        /// <summary>
        /// Rebuilds the almanac array with one entry per message entry. An empty message yields a
        /// zero-length array. Every entry gets the header time as its observation time and a day
        /// count derived from it.
        /// </summary>
        private static void ConvertGlonassAlmanacMessage(NovatelGlonassAlmanacMessage Msg, out AlrinorMdbRecord Data)
        {
            long jCntAlmanac = Msg.arrAlmanacInfo.Length;
            // A new array is allocated on each call, so entries from a previous almanac never
            // carry over.
            m_mdbGlonassAlmanac.arrAlmanac = new AlrinorMdbGlonassAlmanacRecord.AlmanacInfo[jCntAlmanac];

            DateTime date = default(DateTime);
            for (int ii = 0; ii < jCntAlmanac; ii++)
            {
                // The same header time is converted on every iteration, so all entries get the
                // same date-derived values.
                Msg.MsgHdr.MsgTime.ConvertTo(ref date);

                // The day count is 365 × (year mod 4) + day of year + 1. For example, year mod 4 =
                // 1 and day 32 give 398.
                m_mdbGlonassAlmanac.arrAlmanac[ii].unNA = (ushort)(365 * (date.Year % 4) + date.DayOfYear + 1);
                // The frequency number is reinterpreted as signed. The flag is 1 for -7 to 13
                // inclusive, so 0xF9 (-7) gives 1 and 14 gives 0.
                m_mdbGlonassAlmanac.arrAlmanac[ii].byContentFlag = (byte)((sbyte)(Msg.arrAlmanacInfo[ii].byFrequencyNumber) >= -7 && (sbyte)(Msg.arrAlmanacInfo[ii].byFrequencyNumber) <= 13 ? 1 : 0);
                m_mdbGlonassAlmanac.arrAlmanac[ii].ObsTime = Msg.MsgHdr.MsgTime;
                m_mdbGlonassAlmanac.arrAlmanac[ii].bySlotNumber = Msg.arrAlmanacInfo[ii].bySlotNumber;
                m_mdbGlonassAlmanac.arrAlmanac[ii].byTransSlot = 0;
                m_mdbGlonassAlmanac.arrAlmanac[ii].byFrequencyNumber = Msg.arrAlmanacInfo[ii].byFrequencyNumber;
                m_mdbGlonassAlmanac.arrAlmanac[ii].unGPSRefWeek = (ushort)Msg.arrAlmanacInfo[ii].ulGPSWeek;
                m_mdbGlonassAlmanac.arrAlmanac[ii].ulGPSRefTime = Msg.arrAlmanacInfo[ii].ulGPSTime;
                m_mdbGlonassAlmanac.arrAlmanac[ii].bySatType = Msg.arrAlmanacInfo[ii].bySatType;
                // Any nonzero health byte collapses to 1.
                m_mdbGlonassAlmanac.arrAlmanac[ii].unHealth = (uint)(Msg.arrAlmanacInfo[ii].byHealth == 0 ? 0 : 1);
                m_mdbGlonassAlmanac.arrAlmanac[ii].dTLambdaN = Msg.arrAlmanacInfo[ii].dTLambdaN;
                m_mdbGlonassAlmanac.arrAlmanac[ii].dLambdaN = Msg.arrAlmanacInfo[ii].dLambdaN;
                m_mdbGlonassAlmanac.arrAlmanac[ii].dDeltaI = Msg.arrAlmanacInfo[ii].dDeltaI;
                m_mdbGlonassAlmanac.arrAlmanac[ii].dEcc = Msg.arrAlmanacInfo[ii].dEcc;
                m_mdbGlonassAlmanac.arrAlmanac[ii].dArgPerigee = Msg.arrAlmanacInfo[ii].dArgPerigee;
                m_mdbGlonassAlmanac.arrAlmanac[ii].dDeltaT = Msg.arrAlmanacInfo[ii].dDeltaT;
                m_mdbGlonassAlmanac.arrAlmanac[ii].dDeltaTD = Msg.arrAlmanacInfo[ii].dDeltaTD;
                m_mdbGlonassAlmanac.arrAlmanac[ii].dTau = Msg.arrAlmanacInfo[ii].dTau;
            }

            Data = m_mdbGlonassAlmanac;
        }
        #endregion

        /// <summary>
        /// Copies GLONASS ephemeris fields into the shared record, shifting the slot and frequency
        /// numbers from the receiver's offsets. The orbit, velocity and clock terms pass through
        /// unchanged.
        /// </summary>
        private static void ConvertGlonassEphemerisMessage(NovatelGlonassEphemerisMessage Msg, out AlrinorMdbRecord Data)
        {
            // The offset is 37, so an input of 38 gives slot 1. Inputs below 37 wrap around in the
            // byte cast.
            m_mdbGlonassEphemeris.bySlotNumber = (byte)(Msg.unSlotInfo - 37);      // Convert from PRN

            m_mdbGlonassEphemeris.Time = Msg.MsgHdr.MsgTime;

            // The stored frequency offset has 7 removed, so 0 gives -7, 7 gives 0 and 13 gives 6.
            m_mdbGlonassEphemeris.sbyFreqNumber = (sbyte)(Msg.unFreqChannelOffset - 7);

            m_mdbGlonassEphemeris.bySatelliteType = Msg.bySatelliteType;
            m_mdbGlonassEphemeris.unReferenceWeek = Msg.unReferenceWeek;
            m_mdbGlonassEphemeris.ulReferenceTime = Msg.ulReferenceTime;
            // The unsigned value is reinterpreted as signed, so anything above int.MaxValue
            // becomes negative.
            m_mdbGlonassEphemeris.lGPSGlonassTimeOffset = (int)Msg.ulGPSGlonassTimeOffset;
            m_mdbGlonassEphemeris.ulIssue = Msg.ulIssue;
            m_mdbGlonassEphemeris.ulHealth = Msg.ulHealth;

            m_mdbGlonassEphemeris.dPosX = Msg.dPosX;
            m_mdbGlonassEphemeris.dPosY = Msg.dPosY;
            m_mdbGlonassEphemeris.dPosZ = Msg.dPosZ;
            m_mdbGlonassEphemeris.dVelX = Msg.dVelX;
            m_mdbGlonassEphemeris.dVelY = Msg.dVelY;
            m_mdbGlonassEphemeris.dVelZ = Msg.dVelZ;
            m_mdbGlonassEphemeris.dLSAccuracyX = Msg.dLSAccuracyX;
            m_mdbGlonassEphemeris.dLSAccuracyY = Msg.dLSAccuracyY;
            m_mdbGlonassEphemeris.dLSAccuracyZ = Msg.dLSAccuracyZ;
            m_mdbGlonassEphemeris.dTau = Msg.dTau;
            m_mdbGlonassEphemeris.dDeltaTau = Msg.dDeltaTau;
            m_mdbGlonassEphemeris.dFreqCorrectionGamma = Msg.dFreqCorrectionGamma;

            m_mdbGlonassEphemeris.ulTimeOfFrameStart = Msg.ulTimeOfFrameStart;
            m_mdbGlonassEphemeris.ulAgeOfData = Msg.ulAgeOfData;
            m_mdbGlonassEphemeris.ulFlags = Msg.ulFlags;
            m_mdbGlonassEphemeris.unDateNumber = Msg.unDateNumber;
            m_mdbGlonassEphemeris.ulTechParameter = Msg.ulTechParameter;
            m_mdbGlonassEphemeris.ulUserRange = Msg.ulUserRange;

            Data = m_mdbGlonassEphemeris;
        }

        /// <summary>
        /// Copies BeiDou ephemeris fields into the shared record, narrowing correction terms to
        /// float and the age-of-data values to bytes.
        /// </summary>
        private static void ConvertBDSEphemerisMessage(NovatelBDSEphemerisMessage Msg, out AlrinorMdbRecord Data)
        {
            m_mdbBDSEphemeris.Time = Msg.MsgHdr.MsgTime;
            m_mdbBDSEphemeris.bySVID = (Byte)Msg.ulSatID;
            m_mdbBDSEphemeris.unGPSweek = (UInt16)Msg.ulGPSWeek;
            // The URA becomes an index into the BeiDou table. For example, 3.0 falls between 2.4
            // and 3.4 and gives 1.
            m_mdbBDSEphemeris.byURAI = (Byte)GetIndex(ref s_arrUraBDS, Msg.dURA);
            m_mdbBDSEphemeris.bySatH1 = (Byte)Msg.ulHealth1;
            m_mdbBDSEphemeris.fTGD1 = (float)Msg.dTGD1;
            m_mdbBDSEphemeris.fTGD2 = (float)Msg.dTGD2;
            // Casting to a byte keeps only the low 8 bits of the age-of-data values.
            m_mdbBDSEphemeris.byIODC = (Byte)Msg.ulAODC;
            m_mdbBDSEphemeris.ulToc = Msg.ulTOC;
            m_mdbBDSEphemeris.fAf0 = (float)Msg.dA0;
            m_mdbBDSEphemeris.fAf1 = (float)Msg.dA1;
            m_mdbBDSEphemeris.fAf2 = (float)Msg.dA2;
            m_mdbBDSEphemeris.byIODE = (Byte)Msg.ulAODE;
            m_mdbBDSEphemeris.ulToe = Msg.ulTOE;
            m_mdbBDSEphemeris.dSqrtA = Msg.dRootA;
            m_mdbBDSEphemeris.dE = Msg.dEcc;
            m_mdbBDSEphemeris.dOmega = Msg.dPerigee;
            m_mdbBDSEphemeris.fDeltaN = (float)Msg.dDeltaN;
            m_mdbBDSEphemeris.dM0 = Msg.dM0;
            m_mdbBDSEphemeris.dOmega0 = Msg.dOmega0;
            m_mdbBDSEphemeris.fOmegaDot = (float)Msg.dOmega;
            m_mdbBDSEphemeris.dI0 = Msg.dI0;
            m_mdbBDSEphemeris.fIDot = (float)Msg.dIDOT;
            m_mdbBDSEphemeris.fCuc = (float)Msg.dCuc;
            m_mdbBDSEphemeris.fCus = (float)Msg.dCus;
            m_mdbBDSEphemeris.fCrc = (float)Msg.dCrc;
            m_mdbBDSEphemeris.fCrs = (float)Msg.dCrs;
            m_mdbBDSEphemeris.fCic = (float)Msg.dCic;
            m_mdbBDSEphemeris.fCis = (float)Msg.dCis;

            Data = m_mdbBDSEphemeris;
        }

        /// <summary>
        /// Copies QZSS ephemeris fields into the shared record. Unlike the GPS converter, the time
        /// values are truncated rather than rounded, and dA is copied without a square root.
        /// </summary>
        private static void ConvertQZSSEphemerisMessage(NovatelQZSSEphemerisMessage Msg, out AlrinorMdbRecord Data)
        {
            m_mdbQZSSEphemeris.Time = Msg.MsgHdr.MsgTime;
            m_mdbQZSSEphemeris.byPRN = (Byte)Msg.ulPRN;
            // The cast drops the fraction, so 3600.9 becomes 3600. TOE and TOC below are handled
            // the same way.
            m_mdbQZSSEphemeris.ulTOW = (UInt32)Msg.dTOW;
            m_mdbQZSSEphemeris.byHealth = (Byte)Msg.ulHealth;
            m_mdbQZSSEphemeris.byIOD1 = (Byte)Msg.ulIOD1;
            m_mdbQZSSEphemeris.byIOD2 = (Byte)Msg.ulIOD2;
            m_mdbQZSSEphemeris.unGPSweek = (UInt16)Msg.ulGPSWeek;
            m_mdbQZSSEphemeris.unZweek = (UInt16)Msg.ulZWeek;
            m_mdbQZSSEphemeris.ulToe = (UInt32)Msg.dTOE;
            m_mdbQZSSEphemeris.dA = Msg.dA;
            m_mdbQZSSEphemeris.fDeltaN = (float)Msg.dDeltaN;
            m_mdbQZSSEphemeris.dM0 = Msg.dM0;
            m_mdbQZSSEphemeris.dE = Msg.dEcc;
            m_mdbQZSSEphemeris.dOmega = Msg.dPerigee;
            m_mdbQZSSEphemeris.fCuc = (float)Msg.dCuc;
            m_mdbQZSSEphemeris.fCus = (float)Msg.dCus;
            m_mdbQZSSEphemeris.fCrc = (float)Msg.dCrc;
            m_mdbQZSSEphemeris.fCrs = (float)Msg.dCrs;
            m_mdbQZSSEphemeris.fCic = (float)Msg.dCic;
            m_mdbQZSSEphemeris.fCis = (float)Msg.dCis;
            m_mdbQZSSEphemeris.dI0 = Msg.dI0;
            m_mdbQZSSEphemeris.fIDot = (float)Msg.dI;
            m_mdbQZSSEphemeris.dOmega0 = Msg.dOmega0;
            m_mdbQZSSEphemeris.dOmegaDot = Msg.dOmega;
            m_mdbQZSSEphemeris.unIODC = (UInt16)Msg.ulIODC;
            m_mdbQZSSEphemeris.ulToc = (UInt32)Msg.dTOC;
            m_mdbQZSSEphemeris.fTgd = (float)Msg.dTGD;
            m_mdbQZSSEphemeris.fAf0 = (float)Msg.dAf0;
            m_mdbQZSSEphemeris.fAf1 = (float)Msg.dAf1;
            m_mdbQZSSEphemeris.fAf2 = (float)Msg.dAf2;
            m_mdbQZSSEphemeris.byAS = (Byte)Msg.ulAS;
            m_mdbQZSSEphemeris.dN = Msg.dN;
            // dURA is the URA variance in m², looked up as for GPS in the table of squared URA
            // bounds. For example, a dURA of 100 gives index 5 (127.69 is the first entry >= 100).
            m_mdbQZSSEphemeris.byURA = (Byte)GetIndex(ref s_arrUraGPS, Msg.dURA);
            m_mdbQZSSEphemeris.byFitInterval = Msg.byFitInterval;

            Data = m_mdbQZSSEphemeris;
        }

        /// <summary>
        /// Fills the shared Galileo record from an I/NAV message. Satellite ID, week and time of
        /// week come from the header, the E5b clock set comes from the message, and the E5a clock
        /// terms are zeroed except for its BGD.
        /// </summary>
        private static void ConvertGalileoINAVEphemerisMessage(NovatelGalileoINAVEphemerisMessage Msg, out AlrinorMdbRecord Data)
        {
            m_mdbGalileoEphemeris.Time = Msg.MsgHdr.MsgTime;
            m_mdbGalileoEphemeris.bySVID0 = (Byte)Msg.ulSatID;
            m_mdbGalileoEphemeris.bySVID1 = (Byte)Msg.ulSatID;
            // The Galileo week is the header GPS week minus 1024, narrowed to 16 bits.
            m_mdbGalileoEphemeris.unGPSweek = (UInt16)(Msg.MsgHdr.MsgTime.unGPSweek - GPS_WEEKS_AT_GST_REFTIME);
            // Integer division drops the milliseconds, so 345600999 becomes 345600.
            m_mdbGalileoEphemeris.ulTOW = Msg.MsgHdr.MsgTime.ulGPSMilliSeconds / 1000;
            m_mdbGalileoEphemeris.byDataReeptionFlag = (Byte)(0x01);                    // Reception of E1b in Novatel I-NAV type is lost because of the assumption that Doppler is ON
            m_mdbGalileoEphemeris.byINavHealthStatus = (Byte)(0);
            m_mdbGalileoEphemeris.byFNavHealthStatus = (Byte)(0);
            // This packs E5b health into bits 4–5, E5b DVS into bit 3, E1b health into bits 1–2
            // and E1b DVS into bit 0. For example, health 1, DVS 0, health 2, DVS 1 gives 0x15. It
            // replaces the 0 written just above.
            m_mdbGalileoEphemeris.byINavHealthStatus = (Byte)(((Msg.byE5bHealth & 3) << 4) | ((Msg.byE5bDVS & 1) << 3) | ((Msg.byE1bHealth & 3) << 1) | (Msg.byE1bDVS & 1));  // Reception of E5b in Novatel I-NAV type is assumed.
            m_mdbGalileoEphemeris.unIODNav = Msg.unIODNav;
            m_mdbGalileoEphemeris.bySISA = (Byte)(Msg.bySISAIndex);
            m_mdbGalileoEphemeris.ulToe = Msg.ulTOE;
            m_mdbGalileoEphemeris.dM0 = Msg.dM0;
            m_mdbGalileoEphemeris.fDeltaN = (float)Msg.dDeltaN;
            m_mdbGalileoEphemeris.dE = Msg.dEcc;
            m_mdbGalileoEphemeris.dSqrtA = Msg.dRootA;
            m_mdbGalileoEphemeris.dI0 = Msg.dI0;
            m_mdbGalileoEphemeris.fIDot = (float)Msg.dIDot;
            m_mdbGalileoEphemeris.dOmega0 = Msg.dOmega0;
            m_mdbGalileoEphemeris.dOmega = Msg.dOmega;
            m_mdbGalileoEphemeris.dOmegaDot = Msg.dOmegaDot;
            m_mdbGalileoEphemeris.fCuc = (float)Msg.dCuc;
            m_mdbGalileoEphemeris.fCus = (float)Msg.dCus;
            m_mdbGalileoEphemeris.fCrc = (float)Msg.dCrc;
            m_mdbGalileoEphemeris.fCrs = (float)Msg.dCrs;
            m_mdbGalileoEphemeris.fCic = (float)Msg.dCic;
            m_mdbGalileoEphemeris.fCis = (float)Msg.dCis;
            // The E5a clock set is cleared because this record is shared with the F/NAV converter,
            // which otherwise would have left its E5a values in place.
            m_mdbGalileoEphemeris.ulT0c_E5a_E1 = (UInt32)0;
            m_mdbGalileoEphemeris.dAf0_E5a_E1 = (double)0;
            m_mdbGalileoEphemeris.fAf1_E5a_E1 = (float)0;
            m_mdbGalileoEphemeris.fAf2_E5a_E1 = (float)0;
            m_mdbGalileoEphemeris.fBGD_E5a_E1 = (float)Msg.dE1E5aBGD;
            m_mdbGalileoEphemeris.ulT0c_E5b_E1 = Msg.ulTOC;
            m_mdbGalileoEphemeris.dAf0_E5b_E1 = Msg.dAf0;
            m_mdbGalileoEphemeris.fAf1_E5b_E1 = (float)Msg.dAf1;
            m_mdbGalileoEphemeris.fAf2_E5b_E1 = (float)Msg.dAf2;
            m_mdbGalileoEphemeris.fBGD_E5b_E1 = (float)Msg.dE1E5bBGD;

            Data = m_mdbGalileoEphemeris;
        }

        /// <summary>
        /// Fills the shared Galileo record from an F/NAV message. It mirrors the I/NAV converter,
        /// but takes the E5a clock set from the message and zeroes the whole E5b set, including its
        /// BGD.
        /// </summary>
        private static void ConvertGalileoFNAVEphemerisMessage(NovatelGalileoFNAVEphemerisMessage Msg, out AlrinorMdbRecord Data)
        {
            m_mdbGalileoEphemeris.Time = Msg.MsgHdr.MsgTime;
            m_mdbGalileoEphemeris.bySVID0 = (Byte)Msg.ulSatID;
            m_mdbGalileoEphemeris.bySVID1 = (Byte)Msg.ulSatID;
            m_mdbGalileoEphemeris.unGPSweek = (UInt16)(Msg.MsgHdr.MsgTime.unGPSweek - GPS_WEEKS_AT_GST_REFTIME);
            m_mdbGalileoEphemeris.ulTOW = Msg.MsgHdr.MsgTime.ulGPSMilliSeconds / 1000;
            m_mdbGalileoEphemeris.byDataReeptionFlag = (Byte)(0x00);                    // Reception of E1b in Novatel F-NAV type is not possible 
            m_mdbGalileoEphemeris.byINavHealthStatus = (Byte)(0);
            // This packs E5a health into bits 1–2 and E5a DVS into bit 0, while the I/NAV status
            // is zeroed. For example, health 2 and DVS 1 give 5.
            m_mdbGalileoEphemeris.byFNavHealthStatus = (Byte)((Msg.byE5aHealth & 3) << 1 | (Msg.byE5aDVS & 1));    // Reception of E5a in Novatel F-NAV type is assumed.
            m_mdbGalileoEphemeris.unIODNav = Msg.unIODNav;
            m_mdbGalileoEphemeris.bySISA = (Byte)(Msg.bySISAIndex);
            m_mdbGalileoEphemeris.ulToe = Msg.ulTOE;
            m_mdbGalileoEphemeris.dM0 = Msg.dM0;
            m_mdbGalileoEphemeris.fDeltaN = (float)Msg.dDeltaN;
            m_mdbGalileoEphemeris.dE = Msg.dEcc;
            m_mdbGalileoEphemeris.dSqrtA = Msg.dRootA;
            m_mdbGalileoEphemeris.dI0 = Msg.dI0;
            m_mdbGalileoEphemeris.fIDot = (float)Msg.dIDot;
            m_mdbGalileoEphemeris.dOmega0 = Msg.dOmega0;
            m_mdbGalileoEphemeris.dOmega = Msg.dOmega;
            m_mdbGalileoEphemeris.dOmegaDot = Msg.dOmegaDot;
            m_mdbGalileoEphemeris.fCuc = (float)Msg.dCuc;
            m_mdbGalileoEphemeris.fCus = (float)Msg.dCus;
            m_mdbGalileoEphemeris.fCrc = (float)Msg.dCrc;
            m_mdbGalileoEphemeris.fCrs = (float)Msg.dCrs;
            m_mdbGalileoEphemeris.fCic = (float)Msg.dCic;
            m_mdbGalileoEphemeris.fCis = (float)Msg.dCis;
            m_mdbGalileoEphemeris.ulT0c_E5a_E1 = Msg.ulTOC;
            m_mdbGalileoEphemeris.dAf0_E5a_E1 = Msg.dAf0;
            m_mdbGalileoEphemeris.fAf1_E5a_E1 = (float)Msg.dAf1;
            m_mdbGalileoEphemeris.fAf2_E5a_E1 = (float)Msg.dAf2;
            m_mdbGalileoEphemeris.fBGD_E5a_E1 = (float)Msg.dE1E5aBGD;
            m_mdbGalileoEphemeris.ulT0c_E5b_E1 = (UInt32)0;
            m_mdbGalileoEphemeris.dAf0_E5b_E1 = (double)0;
            m_mdbGalileoEphemeris.fAf1_E5b_E1 = (float)0;
            m_mdbGalileoEphemeris.fAf2_E5b_E1 = (float)0;
            m_mdbGalileoEphemeris.fBGD_E5b_E1 = (float)0;

            Data = m_mdbGalileoEphemeris;
        }
        #endregion

        #region Satellite Ranges
        /// <summary>
        /// Rebuilds the observation list from the range entries. Each entry is decoded, mapped to a
        /// system and frequency, and merged into one ObsData per satellite, with one FreqData per
        /// accepted signal. Entries whose system or frequency cannot be mapped are skipped.
        /// </summary>
        private static void ConvertSatelliteRangeMessage(NovatelObservationMessage Msg, out AlrinorMdbRecord Data)
        {
            // The Doppler flag is set on every call, whatever the message contains.
            m_mdbObs.bDopplerOn = true;
            m_mdbObs.ObsTime = Msg.MsgHdr.MsgTime;
            m_mdbObs.byTimeStatus = Msg.MsgHdr.byTimeStatus;
            // The data-available flag is 2 only when the header time status equals the
            // dual-frequency constant, and 0 otherwise.
            m_mdbObs.unDataAvailFlag = Msg.MsgHdr.byTimeStatus == NovatelMessage.TIMESTATUS_DUAL_FREQ_AVAILABLE ? (ushort)2 : (ushort)0;

            // A fresh list is created on each call, so observations from an earlier message never
            // mix in.
            m_mdbObs.lstObs = new System.Collections.Generic.List<AlrinorMdbNewObservationRecord.ObsData>();

            foreach (NovatelObservationMessage.SatelliteRangeInfo SatInfo in Msg.m_lstSatInfo)
            {
                SatelliteSystem eSatSys;

                ChannelTrackingStatus cts = new ChannelTrackingStatus();
                ConvertChannelTrackingStatus(SatInfo.ulChannelTrackingStatus, ref cts);

                // Only six system codes are accepted; any other code skips the entry.
                switch (cts.bySatelliteSystem)
                {
                    case (byte)SatSystemType.SatteliteSystemType_GPS: eSatSys = SatelliteSystem.GPS; break;
                    case (byte)SatSystemType.SatteliteSystemType_Glonass: eSatSys = SatelliteSystem.Glonass; break;
                    case (byte)SatSystemType.SatteliteSystemType_SBAS: eSatSys = SatelliteSystem.SBAS; break;
                    case (byte)SatSystemType.SatteliteSystemType_Galileo: eSatSys = SatelliteSystem.Galileo; break;
                    case (byte)SatSystemType.SatteliteSystemType_BeiDou: eSatSys = SatelliteSystem.BeiDou; break;
                    case (byte)SatSystemType.SatteliteSystemType_QZSS: eSatSys = SatelliteSystem.QZSS; break;
                    default: continue;
                }

                byte bySatID = (byte)SatInfo.unPRN;

                // Receiver IDs are mapped to system-local numbers. GLONASS subtracts 37, wrapping
                // in the byte for smaller IDs. SBAS maps 120–138 to 1–19 and 183–187 to 40–44.
                // Anything else becomes 0.
                switch (cts.bySatelliteSystem)
                {
                    case (byte)SatSystemType.SatteliteSystemType_Glonass:
                        // Convert satellite slot number
                        bySatID -= 37;
                        break;
                    case (byte)SatSystemType.SatteliteSystemType_SBAS:
                        // Convert prn and sat pseudo number to prn
                        if (bySatID >= 120 && bySatID <= 138)
                            bySatID -= 119;
                        else if (bySatID >= 183 && bySatID <= 187)
                            bySatID -= 143;
                        else
                            bySatID = 0;
                        break;
                    // QZSS maps 193–197 to 1–5 and 183–187 to 40–44, and anything else becomes 0.
                    // Galileo and BeiDou IDs are left as received.
                    case (byte)SatSystemType.SatteliteSystemType_QZSS:
                        // Convert prn and sat pseudo number to prn
                        if (bySatID >= 193 && bySatID <= 197)
                            bySatID -= 192;
                        else if (bySatID >= 183 && bySatID <= 187)
                            bySatID -= 143;
                        else
                            bySatID = 0;
                        break;
                }

                // Only GPS, GLONASS and SBAS have a signal-type mapping. Every other system, along
                // with the signal types mapped to Unknown here, leaves eFreqType at Unknown, and
                // such entries are skipped below.
                FrequencyType eFreqType = FrequencyType.Unknown;
                switch (eSatSys)
                {
                    case SatelliteSystem.GPS:
                        switch (cts.bySignalType)
                        {
                            case (byte)SignalType.GPSL1CA: eFreqType = FrequencyType.L1CA; break;
                            case (byte)SignalType.GPSL2PY: eFreqType = FrequencyType.L2PY; break;
                            case (byte)SignalType.GPSL5: eFreqType = FrequencyType.L5; break;
                            case (byte)SignalType.GPSL2P: eFreqType = FrequencyType.L2P; break;
                            case (byte)SignalType.GPSL5Q: eFreqType = FrequencyType.L5; break;
                            case (byte)SignalType.GPSL1C: eFreqType = FrequencyType.Unknown; break;
                            case (byte)SignalType.GPSL2C: eFreqType = FrequencyType.L2C; break;
                            default: eFreqType = FrequencyType.Unknown; break;
                        } break;

                    case SatelliteSystem.Glonass:
                        switch (cts.bySignalType)
                        {
                            case (byte)SignalType.GLONASSL1CA: eFreqType = FrequencyType.L1CA; break;
                            case (byte)SignalType.GLONASSL2P: eFreqType = FrequencyType.L2P; break;
                            case (byte)SignalType.GLONASSL1P: eFreqType = FrequencyType.Unknown; break;
                            case (byte)SignalType.GLONASSL2CA: eFreqType = FrequencyType.L2C; break;
                            default: eFreqType = FrequencyType.Unknown; break;
                        } break;

                    case SatelliteSystem.SBAS:

                        switch (cts.bySignalType)
                        {
                            case (byte)SignalType.SBASL1CA: eFreqType = FrequencyType.L1CA; break;
                            case (byte)SignalType.SBASL5: eFreqType = FrequencyType.Unknown; break;
                            default: eFreqType = FrequencyType.Unknown; break;
                        } break;
                }

                if (eFreqType == FrequencyType.Unknown)
                    continue;

                int iInd = 0;

                // Looks up an existing ObsData for the same satellite in the same system. Because
                // the search compares both values, GPS satellite 1 and SBAS satellite 1 stay
                // separate.
                AlrinorMdbNewObservationRecord.ObsData val = m_mdbObs.lstObs.Find(x => x.bySatID == bySatID && x.eSatSys == eSatSys);

                // The frequency array grows by one element for each new signal. The copy keeps
                // earlier elements, and iInd points at the new last slot.
                if (val != null)
                {
                    // found - resize and add new
                    iInd = val.arrFreq.Length;
                    AlrinorMdbNewObservationRecord.FreqData[] tmp = new AlrinorMdbNewObservationRecord.FreqData[iInd + 1];
                    Array.Copy(val.arrFreq, tmp, iInd);
                    val.arrFreq = tmp;
                }
                else
                {
                    // create new
                    val = new AlrinorMdbNewObservationRecord.ObsData();
                    val.arrFreq = new AlrinorMdbNewObservationRecord.FreqData[1];
                    val.bySatID = bySatID;
                    val.eSatSys = eSatSys;
                    // Channel numbers are taken only from the first signal seen for a satellite.
                    // Later signals of the same satellite do not change them.
                    val.sbyMEChannelNo = cts.sbySVChannelNumber;
                    val.sbyGlonassChannelNo = (eSatSys == SatelliteSystem.Glonass) ? 
                                              (sbyte)(SatInfo.nGlonassFreqChannelNo - 7) : (sbyte)0;

                    m_mdbObs.lstObs.Add(val);
                }

                // Flags are rebuilt from the tracking status, starting from zero.
                val.arrFreq[iInd].eFlags = 0;
                if (cts.bCodeLockedFlag)
                    val.arrFreq[iInd].eFlags |= AlrinorMdbNewObservationRecord.FreqData.Flags.CodeLocked;

                // DopplerOn is set only when the phase is locked and the parity is known; code
                // lock alone never sets it.
                if (cts.bPhaseLockFlag)
                {
                    val.arrFreq[iInd].eFlags |= AlrinorMdbNewObservationRecord.FreqData.Flags.PhaseLocked;

                    if (cts.bParityKnownFlag)
                        val.arrFreq[iInd].eFlags |= AlrinorMdbNewObservationRecord.FreqData.Flags.DopplerOn;
                }

                val.arrFreq[iInd].eFreqType = eFreqType;
                // C/N0 is quantized to steps of 0.05. For example, 45.37 gives round(907.4) = 907,
                // which times 0.05 is 45.35.
                val.arrFreq[iInd].fQuality = (float)(Math.Round(100 * SatInfo.fCarrierToNoiseRatio / 5.0) * 0.05);

                // The phase index goes into the high nibble and the pseudorange index into the low
                // nibble. For example, 0.01 cycles gives 4 and 0.05 m gives 3, so the byte is
                // 0x43.
                val.arrFreq[iInd].byStdDev = (byte)(GetIndex(ref s_arrCycle, SatInfo.fStdDevCycles) << 4 |
                                                    GetIndex(ref s_arrStdDev, SatInfo.fStdDevPseudorange));
                val.arrFreq[iInd].dRange = SatInfo.dPseudorange;
                // The carrier phase is stored without its sign. It may then be adjusted in place
                // by the slip detector below.
                val.arrFreq[iInd].dPhase = Math.Abs(SatInfo.dCycles);
                // The Doppler value is scaled by 1024 before storage.
                val.arrFreq[iInd].fDoppler = SatInfo.fDopplerFrequency * 1024;

                // Cycle slip detection
                var blnSlip = false;
                // The detector runs only when both code and phase are locked. Otherwise blnSlip
                // stays false and the phase is left as computed above.
                if (cts.bCodeLockedFlag && cts.bPhaseLockFlag)
                {
                    m_CycleSlipDetector.AdjustCycles(eSatSys, bySatID, Msg.MsgHdr.MsgTime, eFreqType,
                                                 val.sbyGlonassChannelNo, val.arrFreq[iInd].dRange,
                                                 ref val.arrFreq[iInd].dPhase, out blnSlip);
                }

                if (blnSlip)
                    val.arrFreq[iInd].eFlags |= AlrinorMdbNewObservationRecord.FreqData.Flags.LossOfLock;

                byte bySlipCount = 0;
                // The system value goes in the high byte and the satellite ID in the low byte, so
                // the key for system s and satellite 5 is s × 256 + 5.
                short sKey = (short)(((short)eSatSys << 8) | bySatID);

                // The first time a key is seen, it is stored with 0 and the count stays 0, even if
                // a slip was flagged. After that, each flagged slip raises the stored count by
                // one. The byte wraps from 255 to 0.
                if (!m_dicSlipCounts.TryGetValue(sKey, out bySlipCount))
                {
                    m_dicSlipCounts.Add(sKey, 0);
                }
                else
                {
                    if (blnSlip)
                    {
                        m_dicSlipCounts.Remove(sKey);
                        m_dicSlipCounts.Add(sKey, ++bySlipCount);
                    }
                }

                // Every frequency of a satellite reports the same per-satellite count as it stands
                // at that point.
                val.arrFreq[iInd].bySlipCount = bySlipCount;

            }

            Data = m_mdbObs;
        }

        #endregion

        #region Public Method

        /// <summary>
        /// Checks only the three sync bytes at the start of the buffer. A buffer shorter than three
        /// bytes fails, and a null buffer throws.
        /// </summary>
        public static bool CheckMessage(byte[] Msg)
        {
            int ii = 0;
            if (Msg.Length < s_arrMessageSync.Length)
                return false;
            while ((ii < s_arrMessageSync.Length) && (Msg[ii] == s_arrMessageSync[ii]))
                ii++;

            return ii == s_arrMessageSync.Length;
        }

        /// <summary>
        /// Copies bytes 4 and 5 into the shared buffer and reads them as a ushort in the host's
        /// native byte order. The buffer must be at least 6 bytes long.
        /// </summary>
        public static unsafe ushort GetMessageID(byte[] Msg)
        {
            Array.Copy(Msg, 4, NovatelMessage.m_byBuffer, 0, 2);

            fixed (byte* pbyBuffer = &NovatelMessage.m_byBuffer[0]) return *((ushort*)pbyBuffer);
        }

        /// <summary>
        /// Validates the sync bytes, builds the message object for the ID, and lets it parse the
        /// buffer. A bad sync is logged and returns false, and an unknown ID returns false without
        /// logging. Any exception, such as a truncated buffer or a null input, leaves Data null and
        /// returns false.
        /// </summary>
        public static bool Read(byte[] Msg, out NovatelMessage Data)
        {
            Data = null;

            bool fOK = true;
            try
            {
                if (!CheckMessage(Msg))
                {
                    log.Info("Invalid Binary Message received!");
                    return false;
                }

                // Both cut-off angle IDs produce the same message class. Every other case maps one
                // ID to one class.
                switch ((MessageType)GetMessageID(Msg))
                {
                    case MessageType.IonoUtc: 
                        Data = new NovatelIonoUtcMessage(Msg); 
                        break;
                    case MessageType.Version: 
                        Data = new NovatelVersionMessage(Msg); 
                        break;
                    case MessageType.AntennaType: 
                        Data = new NovatelAntennaTypeMessage(Msg); 
                        break;
                    case MessageType.Observation: 
                        Data = new NovatelObservationMessage(Msg); 
                        break;
                    case MessageType.RangeCompact4: 
                        Data = new NovatelRangeCompact4Message(Msg); 
                        break;
                    case MessageType.GPSEphemeris: 
                        Data = new NovatelGPSEphemerisMessage(Msg); 
                        break;
                    case MessageType.BestPosition: 
                        Data = new NovatelBestPositionMessage(Msg); 
                        break;
                    case MessageType.BestSatellites: 
                        Data = new NovatelBestSatellitesMessage(Msg); 
                        break;
                    case MessageType.PseudoRangeDOP: 
                        Data = new NovatelPseudoRangeDOPMessage(Msg); 
                        break;
                    case MessageType.ReceiverStatus: 
                        Data = new NovatelReceiverStatusMessage(Msg); 
                        break;
                    case MessageType.GlonassAlmanac: 
                        Data = new NovatelGlonassAlmanacMessage(Msg); 
                        break;
                    case MessageType.GlonassEphemeris: 
                        Data = new NovatelGlonassEphemerisMessage(Msg); 
                        break;
                    case MessageType.ChannelConfiguration: 
                        Data = new NovatelChannelConfigMessage(Msg); 
                        break;
                    case MessageType.ReceiverStatusEvent: 
                        Data = new NovatelReceiverStatusEventMessage(Msg); 
                        break;
                    case MessageType.CutOffAngleGPS: 
                    case MessageType.CutOffAngleGlonass: 
                        Data = new NovatelCutOffAngleMessage(Msg); 
                        break;
                    case MessageType.GalileoINAVEphemeris:
                        Data = new NovatelGalileoINAVEphemerisMessage(Msg);
                        break;
                    case MessageType.GalileoFNAVEphemeris:
                        Data = new NovatelGalileoFNAVEphemerisMessage(Msg);
                        break;
                    case MessageType.QZSSEphemeris:
                        Data = new NovatelQZSSEphemerisMessage(Msg);
                        break;
                    case MessageType.BDSEphemeris: 
                        Data = new NovatelBDSEphemerisMessage(Msg);
                        break;
                    case MessageType.TerraStarInfo:
                        Data = new NovatelTerraStarInfoMessage(Msg);
                        break;

                    default: 
                        return false;
                }

                // Parsing happens here, after construction. An exception thrown while parsing is
                // caught below, so a partly read message is never returned.
                Data.Read();
            }

            catch (Exception)
            {
                Data = null;
                fOK = false;

                log.Info("Incomplete Binary Message received!");
            }

            return fOK;
        }

        /// <summary>
        /// Dispatches on the message type to the converter for that kind. Types without a converter
        /// give false with Data null. Any exception, such as a null message or a failed cast, also
        /// yields false and a null Data.
        /// </summary>
        public static bool ConvertTo(NovatelMessage Msg, out AlrinorMdbRecord Data)
        {
            Data = null;

            bool fOK = true;
            try
            {
                switch (Msg.Type)
                {
                    case MessageType.IonoUtc:
                        ConvertIonoUtcMessage((NovatelIonoUtcMessage)Msg, out Data);
                        break;
                    case MessageType.Observation:
                        ConvertSatelliteRangeMessage((NovatelObservationMessage)Msg, out Data);
                        break;
                    // RangeCompact4 goes through the same path as Observation. The cast requires
                    // the object to be a NovatelObservationMessage; if it is not, the cast throws
                    // and the method returns false.
                    case MessageType.RangeCompact4:
                        ConvertSatelliteRangeMessage((NovatelObservationMessage)Msg, out Data);
                        break;
                    case MessageType.GPSEphemeris:
                        ConvertGPSEphemerisMessage((NovatelGPSEphemerisMessage)Msg, out Data);
                        break;
                    case MessageType.GlonassAlmanac:
                        ConvertGlonassAlmanacMessage((NovatelGlonassAlmanacMessage)Msg, out Data);
                        break;
                    case MessageType.GlonassEphemeris:
                        ConvertGlonassEphemerisMessage((NovatelGlonassEphemerisMessage)Msg, out Data);
                        break;
                    case MessageType.BDSEphemeris:
                        ConvertBDSEphemerisMessage((NovatelBDSEphemerisMessage)Msg, out Data);
                        break;
                    case MessageType.QZSSEphemeris:
                        ConvertQZSSEphemerisMessage((NovatelQZSSEphemerisMessage)Msg, out Data);
                        break;
                    case MessageType.GalileoFNAVEphemeris:
                        ConvertGalileoFNAVEphemerisMessage((NovatelGalileoFNAVEphemerisMessage)Msg, out Data);
                        break;
                    case MessageType.GalileoINAVEphemeris:
                        ConvertGalileoINAVEphemerisMessage((NovatelGalileoINAVEphemerisMessage)Msg, out Data);
                        break;
           
                    default:
                        fOK = false;
                        break;
                }
            }

            catch (Exception)
            {
                Data = null;
                fOK = false;
            }

            return fOK;
        }
        #endregion

        #endregion
    }
}
