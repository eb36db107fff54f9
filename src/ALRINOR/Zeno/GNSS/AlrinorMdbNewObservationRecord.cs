using System;
using System.Collections.Generic;
using System.IO;
using log4net;
using ALRINOR.Zeno.GNSS.Utilities;

namespace ALRINOR.Zeno.GNSS
{
    /// <summary> 
    /// AlrinorMdbNewObservationRecord holds an observation record, which is a version 3 (Build 112) and higher
    /// </summary>
    internal class AlrinorMdbNewObservationRecord : AlrinorMdbRecord
    {
        // These are for a twelve channel GPS receiver
        //
        ///////////
        //Warning: As far as we know, the old ALRINOR Software only supports GPS Sat PRN up to 20, 
        //so GPS is used as minimum, but code supports all constellations including foture Glonass R (channelnumber) 
        //but original Glonass M (with a constant channel number 26 neads other code (for satID))
        ///////////

        // TAG	    19			CHAR
        // LEN	    1			U8

        // TIM[0]	2			U16		GPS week number
        // TIM[1]	4			U32		Seconds of week
        // FMT	    1			U8		Format flags
        // VALID	1			U8		Valid in interval
        // TSTAT	1			U8		Time status

        // OFSH	    1			U8	    Offset to channel section, always 24
        // OFS	    1			U8		Offset for last channel entry
        // OFSE	    1			U8		Offset for other channel entries

        // CNT	    1			U8		Total number of channel entries following

        // 8 bytes per Sat, dual frequency info
        // SAT[0]	1			U8		first byte
        // SAT[1]	1			U8		second byte
        // SAT[2]	1			U8		third byte

        // SAT[3]	1			U8		fourth byte
        // SAT[4]	1			U8		fift byte
        // SAT[5]	1			U8		six byte

        // SAT[6]	1			U8		seventh byte
        // FMNO[0]	1			U8		first byte
        // FMNO[1]	1			U8		second byte
        // FMNO[2]	1			U8		third byte

        // FLON[0]	1			U8		first byte
        // FLON[1]	1			U8		second byte

        // Frequency specific data
        // FID[0]	1			U8
        // FFOR[0]	1			U8
        // FFOR[1]	1			U8

        // STDP	    1			U8		standard deviation of point
        // END	    2	    	U16		start of end-of-record markers

        public const int OBS_HEADER_LENGTH = 24;
        public const int OBS_CHANNEL_LENGTH_FIRSTFREQ = 88; //fixed to be concurrent to Alrinor spec, otherwise Alrinor LGO chrashes
        public const int OBS_CHANNEL_LENGTH_OTHERFREQ = 70; //fixed to be concurrent to Alrinor spec, otherwise Alrinor LGO chrashes

        public const int OBS_STATIC = 0x1;
        public const int OBS_TIME_REC_SYNC = 0x2;
        public const int OBS_MMT_INFO = 0x80;

        public GNSSTime ObsTime;
        public bool bDopplerOn;
        public ushort unDataAvailFlag;
        public byte byTimeStatus = 20;

        public List<ObsData> lstObs;

        #region AlrinorMdbRecord Members

        public override MdbRecordType Type
        {
            get { return MdbRecordType.Observation; }
        }

        #endregion

        /// <summary>
        /// Maps the flags to format bits. OBS_TIME_REC_SYNC sets bit 0, Doppler sets bit 1 and
        /// OBS_MMT_INFO sets bit 2. For example, Doppler with MMT gives 6.
        /// </summary>
        private byte FormatFlag
        {
            get
            {
                byte byFormatFlag = 0;

                if ((unDataAvailFlag & OBS_TIME_REC_SYNC) != 0)
                    byFormatFlag |= 1;
                if (bDopplerOn)
                    byFormatFlag |= 2;
                if ((unDataAvailFlag & OBS_MMT_INFO) != 0)
                    byFormatFlag |= 4;

                return byFormatFlag;
            }
        }

        #region AlrinorMdbRecord Members

        public override void Save(Stream stm)
        {
            // An epoch with no observations writes nothing, not even a record header.
            if (lstObs == null || lstObs.Count == 0)
                return;

            base.Save(stm);

            // Channel data is packed at bit level into a separate buffer, which FlushWriteBuffer
            // writes out at the end.
            ClearWriteBuffer();

            Write(ObsTime.unGPSweek);
            Write(ObsTime.ulGPSMilliSeconds);
            Write(FormatFlag);
            // The value compared to 1 is OBS_STATIC (0x1), so static writes 0 and moving writes 1.
            Write((byte)(((unDataAvailFlag & OBS_STATIC) == 1) ? 0 : 1));
            Write(byTimeStatus);

            Write((byte)OBS_HEADER_LENGTH);

            // The per-channel length is the base length plus 32 for Doppler and 16 for MMT. For
            // example, 88 + 32 + 16 = 136, which still fits in a byte.
            Write((byte)((OBS_CHANNEL_LENGTH_FIRSTFREQ)
                            + (bDopplerOn ? 32 : 0)
                            + ((unDataAvailFlag & OBS_MMT_INFO) == OBS_MMT_INFO ? 16 : 0)));

            Write((byte)((OBS_CHANNEL_LENGTH_OTHERFREQ)
                            + (bDopplerOn ? 32 : 0)
                            + ((unDataAvailFlag & OBS_MMT_INFO) == OBS_MMT_INFO ? 16 : 0)));

            // GPS and Glonass Signals
            int nChannels = 0;
            foreach (ObsData oCount in lstObs)
                if (oCount.arrFreq != null)
                    nChannels++;
            Write((byte)nChannels);
            for (int i = 0; i < lstObs.Count; i++)
            {
                ObsData oData = lstObs[i];

                if (oData.arrFreq != null)
                {
                    // Per satellite: a 6-bit ID, a 3-bit system, a 5-bit Glonass channel, a 7-bit
                    // ME channel and a 3-bit frequency count. That limits the IDs to 0–63 and each
                    // satellite to at most 7 frequencies.
                    Write(oData.bySatID, 6);

                    // Satellite System
                    Write((byte)oData.eSatSys, 3);

                    // Glonass P Channel Number (only needed for variable Glonass channel numbers)
                    Write((oData.eSatSys == SatelliteSystem.Glonass) ? oData.sbyGlonassChannelNo + 13 : 0, 5);

                    // Mixed Environment Channel Number (needed for older software to distect two sattelite systems with the same prn)
                    Write(oData.sbyMEChannelNo, 7);

                    Write((byte)oData.arrFreq.Length, 3);

                    double dRangeFirstFrequency = 0;
                    for (int j = 0; j < oData.arrFreq.Length; ++j)
                    {
                        FreqData freq = oData.arrFreq[j];

                        Write((byte)freq.eFreqType, 3);
                        Write((byte)freq.eFlags, 6);

                        // Quality is written in steps of 0.05 in 11 bits. For example, 42.0
                        // becomes 840. Values above 102.35 exceed the field.
                        Write((ushort)System.Math.Round(freq.fQuality / 0.05), 11);

                        Write(freq.byStdDev, 8);
                        Write(freq.bySlipCount, 8);

                        double dWaveLength = FrequencyManager.GetWaveLength(oData.eSatSys, freq.eFreqType, oData.sbyGlonassChannelNo);

                        // Each missing value is filled in from the other one using the wavelength.
                        // If neither is locked, both stay as they were given.
                        if ((freq.eFlags & FreqData.Flags.CodeLocked) != FreqData.Flags.CodeLocked)
                        {
                            freq.dRange = freq.dPhase * dWaveLength;
                        }

                        if ((freq.eFlags & FreqData.Flags.PhaseLocked) != FreqData.Flags.PhaseLocked)
                        {
                            freq.dPhase = freq.dRange / dWaveLength;
                        }

                        // The first frequency carries the absolute range in 0.02 m units (32
                        // bits). Each later frequency stores only its difference from that value.
                        if (j == 0)
                        {
                            double dRangeValue = freq.dRange / 0.02;
                            // An out-of-range value is only logged, and the record is still
                            // written with the wrapped value.
                            if (dRangeValue < 0 || dRangeValue > 0xFFFFFFFF)
                            {
                                log.Error(string.Format("Range overflow SatID: {0}: Range: {1:0.000} Phase: {2:0.000}",
                                    oData.bySatID, freq.dRange, freq.dPhase));
                            }
                            uint uiRangeValue = (uint)System.Math.Round(dRangeValue);
                            Write(uiRangeValue, 32);
                            // The reference uses the rounded range, so later differences match
                            // what the reader reconstructs.
                            dRangeFirstFrequency = uiRangeValue * 0.02;

                            // Phase is written as carrier-minus-range in 0.5 mm units, 20 bits
                            // signed, covering about ±262 m. For example, a 1.0 m difference
                            // becomes 2000.
                            double dPhaseValue = (freq.dPhase * dWaveLength - dRangeFirstFrequency) / 0.0005;
                            if (dPhaseValue < -524288 || dPhaseValue > 524288)
                            {
                                log.Error(string.Format("Phase overflow SatID: {0}: Range: {1:0.000} Phase: {2:0.000}",
                                    oData.bySatID, freq.dRange, freq.dPhase));
                            }

                            Write((int)System.Math.Round(dPhaseValue), 20);
                        }
                        else
                        {
                            // The 14-bit signed difference in 0.02 m steps covers about ±163 m
                            // from the first frequency's range.
                            double dRangeValue = (freq.dRange - dRangeFirstFrequency) / 0.02;
                            if (dRangeValue < -8192 || dRangeValue > 8192)
                            {
                                log.Error(string.Format("Range overflow SatID: {0}: Range: {1:0.000} Phase: {2:0.000}",
                                    oData.bySatID, freq.dRange, freq.dPhase));
                            }
                            Write((int)System.Math.Round(dRangeValue), 14);

                            // On later frequencies, phase is referenced to that frequency's own
                            // range, not to the first frequency's range.
                            double dPhaseValue = (freq.dPhase * dWaveLength - freq.dRange) / 0.0005;
                            if (dPhaseValue < -524288 || dPhaseValue > 524288)
                            {
                                log.Error(string.Format("Phase overflow SatID: {0}: Range: {1:0.000} Phase: {2:0.000}",
                                    oData.bySatID, freq.dRange, freq.dPhase));
                            }
                            Write((int)System.Math.Round(dPhaseValue), 20);
                        }

                        // When Doppler is enabled for the record, every frequency gets 32 bits,
                        // with 0 written where that frequency has no valid Doppler. The channel
                        // length above counts on this.
                        if (bDopplerOn)
                        {
                            Write(((freq.eFlags & FreqData.Flags.DopplerOn) == FreqData.Flags.DopplerOn) ? (int)System.Math.Round(freq.fDoppler) : 0, 32);
                        }

                        if ((unDataAvailFlag & OBS_MMT_INFO) == OBS_MMT_INFO)
                        {
                            // Not used
                            Write((short)0, 16);
                        }
                    }
                }
            }
            // The bit buffer must be flushed before FinalizeRecord, otherwise the channel data
            // would be missing from the record.
            FlushWriteBuffer();
            FinalizeRecord();
        }

        #endregion

        #region AlrinorMdbRecord Members

        public override void Load(Stream stm)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion
        public struct FreqData
        {
            [Flags]
            public enum Flags
            {
                CodeLocked = 1,	// range valid
                PhaseLocked = 2, // phase valid: frequency lock
                DopplerOn = 4,	//doppler valid
                LossOfLock = 8,	// indicates a loss of lock or cycle slip
            }
            public Flags eFlags;
            public FrequencyType eFreqType;

            public byte byStdDev;
            public byte bySlipCount;

            public double dPhase;
            public double dRange;

            public float fQuality;
            public float fDoppler;
        }

        public class ObsData
        {
            public byte bySatID;
            public SatelliteSystem eSatSys;
            public sbyte sbyMEChannelNo;
            public sbyte sbyGlonassChannelNo;

            public FreqData[] arrFreq;
        }

        private static ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }
}
