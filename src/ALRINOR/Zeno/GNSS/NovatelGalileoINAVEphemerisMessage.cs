/*
 * Decodes one Galileo I/NAV ephemeris log the same way as the F/NAV reader: header through
 * base.Read, then the payload in wire order, then ReadCRC over every byte before the CRC.
 */
using System;

namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// GALINAVEPHEMERIS log: decoded Galileo I/NAV ephemeris of one satellite.
    /// </summary>
    internal class NovatelGalileoINAVEphemerisMessage : NovatelMessage
    {
        public uint ulSatID;
        public byte byE5bHealth;
        public byte byE5bDVS;
        public byte byE1bHealth;
        public byte byE1bDVS;
        public ushort unIODNav;
        public byte bySISAIndex;
        public uint ulTOE;
        public uint ulTOC;
        public double dM0;
        public double dDeltaN;
        public double dEcc;
        public double dRootA;
        public double dI0;
        public double dIDot;
        public double dOmega0;
        public double dOmega;
        public double dOmegaDot;
        public double dCuc;
        public double dCus;
        public double dCrc;
        public double dCrs;
        public double dCic;
        public double dCis;
        public double dAf0;
        public double dAf1;
        public double dAf2;
        public double dE1E5aBGD;
        public double dE1E5bBGD;

        public NovatelGalileoINAVEphemerisMessage(byte[] Msg) : base(Msg) { }

        public override MessageType Type
        {
            get { return MessageType.GalileoINAVEphemeris; }
        }

        /// <summary>
        /// Reads 180 payload bytes: 20 bytes of satellite ID, the four E5b and E1b bytes, issue of
        /// data, SISA index and reference times, then 20 doubles. The layout matches the F/NAV one
        /// except that the two bytes the F/NAV reader drops hold E1b fields here and one more
        /// double closes the payload.
        /// </summary>
        public override void Read()
        {
            base.Read();

            ulSatID = m_BinaryReader.ReadUInt32();
            byE5bHealth = m_BinaryReader.ReadByte();
            byE5bDVS = m_BinaryReader.ReadByte();
            byE1bHealth = m_BinaryReader.ReadByte();
            byE1bDVS = m_BinaryReader.ReadByte();
            unIODNav = m_BinaryReader.ReadUInt16();
            bySISAIndex = m_BinaryReader.ReadByte();
            // This byte is read and dropped so that ulTOE starts at payload offset 12 (4 + 4 + 2 +
            // 1 + 1); dropping the read would shift all later fields.
            m_BinaryReader.ReadByte();
            ulTOE = m_BinaryReader.ReadUInt32();
            ulTOC = m_BinaryReader.ReadUInt32();
            dM0 = m_BinaryReader.ReadDouble();
            dDeltaN = m_BinaryReader.ReadDouble();
            dEcc = m_BinaryReader.ReadDouble();
            dRootA = m_BinaryReader.ReadDouble();
            dI0 = m_BinaryReader.ReadDouble();
            dIDot = m_BinaryReader.ReadDouble();
            dOmega0 = m_BinaryReader.ReadDouble();
            dOmega = m_BinaryReader.ReadDouble();
            dOmegaDot = m_BinaryReader.ReadDouble();
            dCuc = m_BinaryReader.ReadDouble();
            dCus = m_BinaryReader.ReadDouble();
            dCrc = m_BinaryReader.ReadDouble();
            dCrs = m_BinaryReader.ReadDouble();
            dCic = m_BinaryReader.ReadDouble();
            dCis = m_BinaryReader.ReadDouble();
            dAf0 = m_BinaryReader.ReadDouble();
            dAf1 = m_BinaryReader.ReadDouble();
            dAf2 = m_BinaryReader.ReadDouble();
            dE1E5aBGD = m_BinaryReader.ReadDouble();
            dE1E5bBGD = m_BinaryReader.ReadDouble();

            // Any difference between this layout and the real payload length shows up here as a
            // CRC mismatch or an end-of-stream exception, both of which abort the read.
            ReadCRC();
        }
    }
}
