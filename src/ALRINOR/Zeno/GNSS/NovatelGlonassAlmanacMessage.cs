/*
 * Decodes a GLONASS almanac log holding a count and then that many fixed-size entries, one per
 * satellite, into an array of structs. The header comes from base.Read and the read ends with
 * ReadCRC.
 */
using System;

namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// GLOALMANAC log: the GLONASS almanac of each satellite.
    /// </summary>
    internal class NovatelGlonassAlmanacMessage : NovatelMessage
    {
        /// <summary>
        /// Each entry takes 76 bytes on the wire: two 32-bit values, four single bytes and eight
        /// doubles.
        /// </summary>
        public struct AlmanacInfo
        {
            public uint ulGPSWeek;
            public uint ulGPSTime;
            public byte bySlotNumber;
            public byte byFrequencyNumber;
            public byte bySatType;
            public byte byHealth;
            public double dTLambdaN;
            public double dLambdaN;
            public double dDeltaI;
            public double dEcc;
            public double dArgPerigee;
            public double dDeltaT;
            public double dDeltaTD;
            public double dTau;
        }

        public AlmanacInfo[] arrAlmanacInfo;

        public NovatelGlonassAlmanacMessage(byte[] Msg) : base(Msg) { }

        public override MessageType Type
        {
            get { return MessageType.GlonassAlmanac; }
        }

        public override void Read()
        {
            base.Read();

            // The count is checked against the total message length before the array is allocated,
            // so a negative count, or one larger than the message has bytes, throws instead of
            // sizing the array from it.
            int nCount = m_BinaryReader.ReadInt32();
            if (nCount < 0 || nCount > m_BinaryReader.BaseStream.Length)
                throw new System.IO.EndOfStreamException();
            arrAlmanacInfo = new AlmanacInfo[nCount];
            // Entries are read in order straight into the array elements; with two entries the
            // payload is 4 + 2 × 76 = 156 bytes, and a message cut short throws end-of-stream from
            // the reader.
            for (int i = 0; i < nCount; i++)
            {
                arrAlmanacInfo[i].ulGPSWeek = m_BinaryReader.ReadUInt32();
                arrAlmanacInfo[i].ulGPSTime = m_BinaryReader.ReadUInt32();
                arrAlmanacInfo[i].bySlotNumber = m_BinaryReader.ReadByte();
                arrAlmanacInfo[i].byFrequencyNumber = m_BinaryReader.ReadByte();
                arrAlmanacInfo[i].bySatType = m_BinaryReader.ReadByte();
                arrAlmanacInfo[i].byHealth = m_BinaryReader.ReadByte();
                arrAlmanacInfo[i].dTLambdaN = m_BinaryReader.ReadDouble();
                arrAlmanacInfo[i].dLambdaN = m_BinaryReader.ReadDouble();
                arrAlmanacInfo[i].dDeltaI = m_BinaryReader.ReadDouble();
                arrAlmanacInfo[i].dEcc = m_BinaryReader.ReadDouble();
                arrAlmanacInfo[i].dArgPerigee = m_BinaryReader.ReadDouble();
                arrAlmanacInfo[i].dDeltaT = m_BinaryReader.ReadDouble();
                arrAlmanacInfo[i].dDeltaTD = m_BinaryReader.ReadDouble();
                arrAlmanacInfo[i].dTau = m_BinaryReader.ReadDouble();
            }

            ReadCRC();
        }
    }
}
