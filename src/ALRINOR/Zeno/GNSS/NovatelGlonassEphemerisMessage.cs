/*
 * Decodes one GLONASS ephemeris log into public fields: base.Read parses the header and positions
 * the reader at the payload, the fields are read in wire order, and ReadCRC checks the CRC over
 * all preceding bytes.
 */
using System;

namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// GLOEPHEMERIS log: decoded GLONASS ephemeris of one satellite.
    /// </summary>
    internal class NovatelGlonassEphemerisMessage : NovatelMessage
    {
        public ushort unSlotInfo;
        public ushort unFreqChannelOffset;
        public byte bySatelliteType;
        public ushort unReferenceWeek;
        public uint ulReferenceTime;
        public uint ulGPSGlonassTimeOffset;
        public ushort unDateNumber;
        public uint ulIssue;
        public uint ulHealth;
        public double dPosX;
        public double dPosY;
        public double dPosZ;
        public double dVelX;
        public double dVelY;
        public double dVelZ;
        public double dLSAccuracyX;
        public double dLSAccuracyY;
        public double dLSAccuracyZ;
        public double dTau;
        public double dDeltaTau;
        public double dFreqCorrectionGamma;
        public uint ulTimeOfFrameStart;
        public uint ulTechParameter;
        public uint ulUserRange;
        public uint ulAgeOfData;
        public uint ulFlags;

        public NovatelGlonassEphemerisMessage(byte[] Msg) : base(Msg) { }

        public override MessageType Type
        {
            get { return MessageType.GlonassEphemeris; }
        }

        /// <summary>
        /// Reads 144 payload bytes: 28 bytes of 16- and 32-bit values and single bytes up to
        /// ulHealth, 96 bytes of twelve doubles, then five 32-bit words. No seek to the message end
        /// follows, so the CRC is expected right after these bytes.
        /// </summary>
        public override void Read()
        {
            base.Read();

            unSlotInfo = m_BinaryReader.ReadUInt16();
            unFreqChannelOffset = m_BinaryReader.ReadUInt16();
            bySatelliteType = m_BinaryReader.ReadByte();
            // The byte after the satellite type is read and dropped so the reference week lands at
            // payload offset 6; the two bytes dropped after the date number likewise put ulIssue
            // at offset 20.
            m_BinaryReader.ReadByte();
            unReferenceWeek = m_BinaryReader.ReadUInt16();
            ulReferenceTime = m_BinaryReader.ReadUInt32();
            ulGPSGlonassTimeOffset = m_BinaryReader.ReadUInt32();
            unDateNumber = m_BinaryReader.ReadUInt16();
            m_BinaryReader.ReadByte();
            m_BinaryReader.ReadByte();
            ulIssue = m_BinaryReader.ReadUInt32();
            ulHealth = m_BinaryReader.ReadUInt32();
            dPosX = m_BinaryReader.ReadDouble();
            dPosY = m_BinaryReader.ReadDouble();
            dPosZ = m_BinaryReader.ReadDouble();
            dVelX = m_BinaryReader.ReadDouble();
            dVelY = m_BinaryReader.ReadDouble();
            dVelZ = m_BinaryReader.ReadDouble();
            dLSAccuracyX = m_BinaryReader.ReadDouble();
            dLSAccuracyY = m_BinaryReader.ReadDouble();
            dLSAccuracyZ = m_BinaryReader.ReadDouble();
            dTau = m_BinaryReader.ReadDouble();
            dDeltaTau = m_BinaryReader.ReadDouble();
            dFreqCorrectionGamma = m_BinaryReader.ReadDouble();
            ulTimeOfFrameStart = m_BinaryReader.ReadUInt32();
            ulTechParameter = m_BinaryReader.ReadUInt32();
            ulUserRange = m_BinaryReader.ReadUInt32();
            ulAgeOfData = m_BinaryReader.ReadUInt32();
            ulFlags = m_BinaryReader.ReadUInt32();

            ReadCRC();
        }
    }
}
