/*
 * Decodes a range log into a list with one entry per tracked signal. Read parses the header, reads
 * a signal count, checks that the remaining bytes can hold that many 44-byte records, reads them
 * in order, and ends with ReadCRC.
 */
using System;
using System.Collections.Generic;

namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// RANGE log: pseudorange, carrier phase, Doppler and tracking status of each tracked signal.
    /// </summary>
    internal class NovatelObservationMessage : NovatelMessage
    {
        /// <summary>
        /// Size of one record: 2 + 2 + 8 + 4 + 8 and five 4-byte fields make 44 bytes, matching the
        /// reads in the loop, so the two must change together.
        /// </summary>
        private const int OBSERVATION_LENGTH = 44;

        public class SatelliteRangeInfo
        {
            public ushort unPRN;
            public ushort nGlonassFreqChannelNo;
            public double dPseudorange;
            public float fStdDevPseudorange;
            public double dCycles;
            public float fStdDevCycles;
            public float fDopplerFrequency;
            public float fCarrierToNoiseRatio;
            public float fLocktime;
            public uint ulChannelTrackingStatus;
        }

        public List<SatelliteRangeInfo> m_lstSatInfo;

        /// <summary>
        /// Lets a derived class create an instance without a message buffer.
        /// </summary>
        protected NovatelObservationMessage()
        {
        }

        public NovatelObservationMessage(byte[] Msg) : base(Msg) { }

        public override MessageType Type
        {
            get { return MessageType.Observation; }
        }

        public override void Read()
        {
            base.Read();

            // The product is computed in long so a large count cannot overflow; with 100 bytes
            // left, a count of 3 needs 132 bytes and throws, while a count of 0 gives an empty
            // list.
            int nCount = m_BinaryReader.ReadInt32();
            if (nCount < 0 || (long)nCount * OBSERVATION_LENGTH > m_BinaryReader.BaseStream.Length - m_BinaryReader.BaseStream.Position)
                throw new System.IO.EndOfStreamException();

            m_lstSatInfo = new List<SatelliteRangeInfo>(nCount);
            for (int i = 0; i < nCount; i++)
            {
                SatelliteRangeInfo satInfo = new SatelliteRangeInfo();
                satInfo.unPRN = m_BinaryReader.ReadUInt16();
                satInfo.nGlonassFreqChannelNo = m_BinaryReader.ReadUInt16();
                satInfo.dPseudorange = m_BinaryReader.ReadDouble();
                satInfo.fStdDevPseudorange = m_BinaryReader.ReadSingle();
                satInfo.dCycles = m_BinaryReader.ReadDouble();
                satInfo.fStdDevCycles = m_BinaryReader.ReadSingle();
                satInfo.fDopplerFrequency = m_BinaryReader.ReadSingle();
                satInfo.fCarrierToNoiseRatio = m_BinaryReader.ReadSingle();
                satInfo.fLocktime = m_BinaryReader.ReadSingle();
                satInfo.ulChannelTrackingStatus = m_BinaryReader.ReadUInt32();
                m_lstSatInfo.Add(satInfo);
            }

            ReadCRC();
        }
    }
}
