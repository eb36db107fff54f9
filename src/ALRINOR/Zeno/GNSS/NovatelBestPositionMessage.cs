/*
 * Decodes the BESTPOS log: after base.Read it reads the leading position, deviation and
 * satellite-count fields in wire order and discards two values it does not keep. It then seeks to
 * header length plus message length, so ReadCRC starts at the CRC whatever trailing fields the
 * payload holds.
 */
using System;

namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// BESTPOS log: the best available position solution.
    /// </summary>
    internal class NovatelBestPositionMessage : NovatelMessage
    {
        public uint ulSolutionStatus;
        public uint ulPositionType;
        public double dLat;
        public double dLong;
        public double dHeight;
        public float fUndulation;
        public float fStdDevLat;
        public float fStdDevLong;
        public float fStdDevHeight;
        public string strRefStationId;
        public float fDifferentialAge;
        public byte byNumSatsTracked;
        public byte byNumSatsUsed;

        public NovatelBestPositionMessage(byte[] Msg) : base(Msg) { }

        public override MessageType Type
        {
            get { return MessageType.BestPosition; }
        }

        public override void Read()
        {
            base.Read();

            ulSolutionStatus = m_BinaryReader.ReadUInt32();
            ulPositionType = m_BinaryReader.ReadUInt32();
            dLat = m_BinaryReader.ReadDouble();
            dLong = m_BinaryReader.ReadDouble();
            dHeight = m_BinaryReader.ReadDouble();
            fUndulation = m_BinaryReader.ReadSingle();
            // Read and discarded only to step over this 4-byte value and keep the later fields
            // aligned.
            m_BinaryReader.ReadUInt32();
            fStdDevLat = m_BinaryReader.ReadSingle();
            fStdDevLong = m_BinaryReader.ReadSingle();
            fStdDevHeight = m_BinaryReader.ReadSingle();
            // The station ID occupies a fixed four-character field.
            strRefStationId = ReadString(4);
            fDifferentialAge = m_BinaryReader.ReadSingle();
            // Another value read only to advance to the satellite counts.
            m_BinaryReader.ReadSingle();
            byNumSatsTracked = m_BinaryReader.ReadByte();
            // Satellites tracked and used are single bytes, so each count ranges from 0 to 255.
            byNumSatsUsed = m_BinaryReader.ReadByte();
            // the rest of the payload is not used
            m_BinaryReader.BaseStream.Seek(MsgHdr.byHeaderLength + MsgHdr.unMessageLength, System.IO.SeekOrigin.Begin);

            ReadCRC();
        }
    }
}
