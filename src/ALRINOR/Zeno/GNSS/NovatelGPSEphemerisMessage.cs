/*
 * Decodes the payload of one GPS ephemeris log into public fields after the shared header read.
 * Read calls base.Read, which leaves the reader at the header length the message gives, then reads
 * each field in wire order and ends with ReadCRC, which checks the CRC over every byte before it.
 */
using System;

namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// GPSEPHEM log: decoded GPS ephemeris of one satellite.
    /// </summary>
    internal class NovatelGPSEphemerisMessage : NovatelMessage
    {
        public uint ulPRN;
        public double dTOW;
        public uint ulHealthStatus;
        public uint ulGPSWeek;
        public double dRefTime;
        public double dRootSemiMajorAxis;
        public double dMeanMotionDifference;
        public double dMeanAnomalyOfRefTime;
        public double dExcentricity;
        public double dPerigeeArgument;
        public double dLatitudeCosine;
        public double dLatitudeSine;
        public double dOrbitRadiusCosine;
        public double dOrbitRadiusSine;
        public double dInclinationCosine;
        public double dInclinationSine;
        public double dInclinationAngleAtRefTime;
        public double dRateOfInclinationAngle;
        public double dRightAscension;
        public double dRateOfRightAscension;
        public uint ulIssueOfDataClock;
        public double dSVClockCorrection;
        public double dEstimatedGroupDelay;
        public double dClockAgingParamS;
        public double dClockAgingParamSS;
        public double dClockAgingParamSSS;
        public int lAntiSpoofing;
        public double dUserRangeAccuracy;

        public NovatelGPSEphemerisMessage(byte[] Msg) : base(Msg) { }

        public override MessageType Type
        {
            get { return MessageType.GPSEphemeris; }
        }

        /// <summary>
        /// Reads 224 payload bytes: 32 bytes of PRN, time of week and five 32-bit words, 128 bytes
        /// of sixteen orbit doubles, 4 bytes of clock issue, 40 bytes of five clock doubles, 4
        /// bytes of the signed word and 16 bytes of two trailing doubles. No seek to the message
        /// end follows, so ReadCRC reads the four bytes right after these, and a payload of any
        /// other length fails the CRC check.
        /// </summary>
        public override void Read()
        {
            base.Read();

            ulPRN = m_BinaryReader.ReadUInt32();
            dTOW = m_BinaryReader.ReadDouble();
            ulHealthStatus = m_BinaryReader.ReadUInt32();
            // Values read and dropped here still advance the stream; removing one of these reads
            // would shift every later field and the position the CRC is read from.
            m_BinaryReader.ReadUInt32();
            m_BinaryReader.ReadUInt32();
            ulGPSWeek = m_BinaryReader.ReadUInt32();
            m_BinaryReader.ReadUInt32();
            dRefTime = m_BinaryReader.ReadDouble();
            dRootSemiMajorAxis = m_BinaryReader.ReadDouble();
            dMeanMotionDifference = m_BinaryReader.ReadDouble();
            dMeanAnomalyOfRefTime = m_BinaryReader.ReadDouble();
            dExcentricity = m_BinaryReader.ReadDouble();
            dPerigeeArgument = m_BinaryReader.ReadDouble();
            dLatitudeCosine = m_BinaryReader.ReadDouble();
            dLatitudeSine = m_BinaryReader.ReadDouble();
            dOrbitRadiusCosine = m_BinaryReader.ReadDouble();
            dOrbitRadiusSine = m_BinaryReader.ReadDouble();
            dInclinationCosine = m_BinaryReader.ReadDouble();
            dInclinationSine = m_BinaryReader.ReadDouble();
            dInclinationAngleAtRefTime = m_BinaryReader.ReadDouble();
            dRateOfInclinationAngle = m_BinaryReader.ReadDouble();
            dRightAscension = m_BinaryReader.ReadDouble();
            dRateOfRightAscension = m_BinaryReader.ReadDouble();
            ulIssueOfDataClock = m_BinaryReader.ReadUInt32();
            dSVClockCorrection = m_BinaryReader.ReadDouble();
            dEstimatedGroupDelay = m_BinaryReader.ReadDouble();
            dClockAgingParamS = m_BinaryReader.ReadDouble();
            dClockAgingParamSS = m_BinaryReader.ReadDouble();
            dClockAgingParamSSS = m_BinaryReader.ReadDouble();
            lAntiSpoofing = m_BinaryReader.ReadInt32();
            // This double is read only to reach the user range accuracy that follows it.
            m_BinaryReader.ReadDouble();
            dUserRangeAccuracy = m_BinaryReader.ReadDouble();

            ReadCRC();
        }
    }
}
