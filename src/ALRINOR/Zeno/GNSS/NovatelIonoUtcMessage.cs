/*
 * Decodes the ionospheric and UTC parameter log: eight alpha and beta doubles, reference week and
 * time, two UTC doubles, then week, day number and the two leap-second deltas, followed by the CRC
 * check.
 */
using System;

namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// IONUTC log: ionospheric (Klobuchar) and UTC parameters.
    /// </summary>
    internal class NovatelIonoUtcMessage : NovatelMessage
    {
        public double dAlpha0;
        public double dAlpha1;
        public double dAlpha2;
        public double dAlpha3;
        public double dBeta0;
        public double dBeta1;
        public double dBeta2;
        public double dBeta3;
        public uint ulRefWeek;
        public uint ulTot;
        public double dA0;
        public double dA1;
        public uint ulRefWeekFuture;
        public uint ulDayNumber;
        public int lDeltaLeapSeconds;
        public int lDeltaLeapSecondsFuture;

        public NovatelIonoUtcMessage(byte[] Msg) : base(Msg) { }

        public override MessageType Type
        {
            get { return MessageType.IonoUtc; }
        }

        /// <summary>
        /// Reads 108 payload bytes in total; the trailing 32-bit word is read and dropped so that
        /// ReadCRC finds the CRC right after the payload. Removing that read would make ReadCRC
        /// take it as the CRC and throw.
        /// </summary>
        public override void Read()
        {
            base.Read();

            dAlpha0 = m_BinaryReader.ReadDouble();
            dAlpha1 = m_BinaryReader.ReadDouble();
            dAlpha2 = m_BinaryReader.ReadDouble();
            dAlpha3 = m_BinaryReader.ReadDouble();
            dBeta0 = m_BinaryReader.ReadDouble();
            dBeta1 = m_BinaryReader.ReadDouble();
            dBeta2 = m_BinaryReader.ReadDouble();
            dBeta3 = m_BinaryReader.ReadDouble();
            ulRefWeek = m_BinaryReader.ReadUInt32();
            ulTot = m_BinaryReader.ReadUInt32();
            dA0 = m_BinaryReader.ReadDouble();
            dA1 = m_BinaryReader.ReadDouble();
            ulRefWeekFuture = m_BinaryReader.ReadUInt32();
            ulDayNumber = m_BinaryReader.ReadUInt32();
            lDeltaLeapSeconds = m_BinaryReader.ReadInt32();
            lDeltaLeapSecondsFuture = m_BinaryReader.ReadInt32();
            m_BinaryReader.ReadUInt32();

            ReadCRC();
        }
    }
}
