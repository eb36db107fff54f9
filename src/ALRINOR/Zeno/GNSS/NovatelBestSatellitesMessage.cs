/*
 * Decodes the BESTSATS log: a count followed by that many 16-byte entries, of which only the
 * system and status words are kept, then the CRC. The count is bounded before the array is
 * allocated.
 */
using System;

namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// BESTSATS log: the satellites of the best solution and their status.
    /// </summary>
    internal class NovatelBestSatellitesMessage : NovatelMessage
    {
        public struct SatInfo
        {
            public uint ulSystem;
            public uint ulStatus;
        }

        public SatInfo[] arrSatInfo;

        public NovatelBestSatellitesMessage(byte[] Msg) : base(Msg) { }

        public override MessageType Type
        {
            get { return MessageType.BestSatellites; }
        }

        public override void Read()
        {
            base.Read();

            int nCount = m_BinaryReader.ReadInt32();
            // A negative count, or one larger than the whole stream length, throws before
            // allocating; e.g. a corrupt count of 2^30 is rejected instead of allocating a huge
            // array.
            if (nCount < 0 || nCount > m_BinaryReader.BaseStream.Length)
                throw new System.IO.EndOfStreamException();
            arrSatInfo = new SatInfo[nCount];
            for (int i = 0; i < nCount; i++)
            {
                arrSatInfo[i].ulSystem = m_BinaryReader.ReadUInt32();
                // Skips the second word of each entry; together with the fourth word it keeps
                // every entry at 16 bytes.
                m_BinaryReader.ReadUInt32();
                arrSatInfo[i].ulStatus = m_BinaryReader.ReadUInt32();
                m_BinaryReader.ReadUInt32();
            }

            ReadCRC();
        }
    }
}
