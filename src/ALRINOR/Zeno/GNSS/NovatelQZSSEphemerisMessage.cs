/*
 * Decodes one QZSS ephemeris log into public fields: header through base.Read, the fields in wire
 * order, then a seek to the end of the payload the header declares and ReadCRC there.
 */
using System;

namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// QZSSEPHEMERIS log: decoded QZSS ephemeris of one satellite.
    /// </summary>
    internal class NovatelQZSSEphemerisMessage : NovatelMessage
    {
        public uint ulPRN;
        public double dTOW;
        public uint ulHealth;
        public uint ulIOD1;
        public uint ulIOD2;
        public uint ulGPSWeek;
        public uint ulZWeek;
        public double dTOE;
        public double dA;
        public double dDeltaN;
        public double dM0;
        public double dEcc;
        public double dPerigee;
        public double dCuc;
        public double dCus;
        public double dCrc;
        public double dCrs;
        public double dCic;
        public double dCis;
        public double dI0;
        public double dI;
        public double dOmega0;
        public double dOmega;
        public uint ulIODC;
        public double dTOC;
        public double dTGD;
        public double dAf0;
        public double dAf1;
        public double dAf2;
        public uint ulAS;
        public double dN;
        public double dURA;
        public byte byFitInterval;

        public NovatelQZSSEphemerisMessage(byte[] Msg) : base(Msg) { }

        public override MessageType Type
        {
            get { return MessageType.QZSSEphemeris; }
        }

        /// <summary>
        /// Reads 225 payload bytes: 32 of PRN, time of week and five 32-bit words, 128 of sixteen
        /// orbit doubles, 4 of clock issue, 40 of five clock doubles, 4 of the flag word, 16 of two
        /// doubles and the one-byte fit interval.
        /// </summary>
        public override void Read()
        {
            base.Read();

            ulPRN = m_BinaryReader.ReadUInt32();
            dTOW = m_BinaryReader.ReadDouble();
            ulHealth = m_BinaryReader.ReadUInt32();
            ulIOD1 = m_BinaryReader.ReadUInt32();
            ulIOD2 = m_BinaryReader.ReadUInt32();
            ulGPSWeek = m_BinaryReader.ReadUInt32();
            ulZWeek = m_BinaryReader.ReadUInt32();
            dTOE = m_BinaryReader.ReadDouble();
            dA = m_BinaryReader.ReadDouble();
            dDeltaN = m_BinaryReader.ReadDouble();
            dM0 = m_BinaryReader.ReadDouble();
            dEcc = m_BinaryReader.ReadDouble();
            dPerigee = m_BinaryReader.ReadDouble();
            dCuc = m_BinaryReader.ReadDouble();
            dCus = m_BinaryReader.ReadDouble();
            dCrc = m_BinaryReader.ReadDouble();
            dCrs = m_BinaryReader.ReadDouble();
            dCic = m_BinaryReader.ReadDouble();
            dCis = m_BinaryReader.ReadDouble();
            dI0 = m_BinaryReader.ReadDouble();
            dI = m_BinaryReader.ReadDouble();
            dOmega0 = m_BinaryReader.ReadDouble();
            dOmega = m_BinaryReader.ReadDouble();
            ulIODC = m_BinaryReader.ReadUInt32();
            dTOC = m_BinaryReader.ReadDouble();
            dTGD = m_BinaryReader.ReadDouble();
            dAf0 = m_BinaryReader.ReadDouble();
            dAf1 = m_BinaryReader.ReadDouble();
            dAf2 = m_BinaryReader.ReadDouble();
            ulAS = m_BinaryReader.ReadUInt32();
            dN = m_BinaryReader.ReadDouble();
            dURA = m_BinaryReader.ReadDouble();
            byFitInterval = m_BinaryReader.ReadByte();
            // the rest of the payload is not used
            m_BinaryReader.BaseStream.Seek(MsgHdr.byHeaderLength + MsgHdr.unMessageLength, System.IO.SeekOrigin.Begin);

            // The seek before this call moves the stream to header length plus message length, so
            // any payload after the fit interval is skipped and the CRC covers the whole message;
            // with a 28-byte header and a 232-byte payload the CRC is computed over 260 bytes and
            // read from offsets 260 to 263.
            ReadCRC();
        }
    }
}
