/*
 * Decodes the binary BeiDou ephemeris log of one satellite into public fields. Read first calls
 * base.Read, then reads the payload fields one after another in their wire order, as 4-byte
 * unsigned integers and 8-byte doubles, and finally reads the CRC. Unlike the BESTPOS reader, it
 * does not seek to the payload end, so the CRC is read from wherever the last field leaves the
 * reader.
 */
using System;

namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// BDSEPHEMERIS log: decoded BeiDou ephemeris of one satellite.
    /// </summary>
    internal class NovatelBDSEphemerisMessage : NovatelMessage
    {
        /// <summary>
        /// Every field is filled only by Read, in the order declared here.
        /// </summary>
        public uint ulSatID;
        public uint ulGPSWeek;
        public double dURA;
        public uint ulHealth1;
        public double dTGD1;
        public double dTGD2;
        public uint ulAODC;
        public uint ulTOC;
        public double dA0;
        public double dA1;
        public double dA2;
        public uint ulAODE;
        public uint ulTOE;
        public double dRootA;
        public double dEcc;
        public double dPerigee;
        public double dDeltaN;
        public double dM0;
        public double dOmega0;
        public double dOmega;
        public double dI0;
        public double dIDOT;
        public double dCuc;
        public double dCus;
        public double dCrc;
        public double dCrs;
        public double dCic;
        public double dCis;

        public NovatelBDSEphemerisMessage(byte[] Msg) : base(Msg) { }

        public override MessageType Type
        {
            get { return MessageType.BDSEphemeris; }
        }

        public override void Read()
        {
            base.Read();

            // The read order is the byte layout: moving or removing a read shifts every later
            // value; BinaryReader reads little-endian.
            ulSatID = m_BinaryReader.ReadUInt32();
            ulGPSWeek = m_BinaryReader.ReadUInt32();
            dURA = m_BinaryReader.ReadDouble();
            ulHealth1 = m_BinaryReader.ReadUInt32();
            dTGD1 = m_BinaryReader.ReadDouble();
            dTGD2 = m_BinaryReader.ReadDouble();
            ulAODC = m_BinaryReader.ReadUInt32();
            ulTOC = m_BinaryReader.ReadUInt32();
            dA0 = m_BinaryReader.ReadDouble();
            dA1 = m_BinaryReader.ReadDouble();
            dA2 = m_BinaryReader.ReadDouble();
            ulAODE = m_BinaryReader.ReadUInt32();
            ulTOE = m_BinaryReader.ReadUInt32();
            dRootA = m_BinaryReader.ReadDouble();
            dEcc = m_BinaryReader.ReadDouble();
            dPerigee = m_BinaryReader.ReadDouble();
            dDeltaN = m_BinaryReader.ReadDouble();
            dM0 = m_BinaryReader.ReadDouble();
            dOmega0 = m_BinaryReader.ReadDouble();
            dOmega = m_BinaryReader.ReadDouble();
            dI0 = m_BinaryReader.ReadDouble();
            dIDOT = m_BinaryReader.ReadDouble();
            dCuc = m_BinaryReader.ReadDouble();
            dCus = m_BinaryReader.ReadDouble();
            dCrc = m_BinaryReader.ReadDouble();
            dCrs = m_BinaryReader.ReadDouble();
            dCic = m_BinaryReader.ReadDouble();
            // Seven 4-byte integers and twenty-one 8-byte doubles make 196 payload bytes read in
            // all.
            dCis = m_BinaryReader.ReadDouble();

            // Reads the CRC directly after the last field, at 196 bytes into the payload.
            ReadCRC();
        }
    }
}
