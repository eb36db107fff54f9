/*
 * Decodes a pseudorange DOP payload that follows the header read by the base Read. The payload
 * holds five DOP floats, a cutoff angle, a count, that many tracked PRNs, and then a CRC that must
 * match. Each 4-byte field is read into the shared static buffer and reinterpreted through a
 * pinned pointer, so the buffer holds only one field at a time. TrackedGPSSatellites is meaningful
 * only after Read has filled arrTrackedPRN.
 */
using System;

namespace ALRINOR.Zeno.GNSS
{
    internal class NovatelPseudoRangeDOPMessage : NovatelMessage
    {
		/// <summary>
		/// Class DOP
		/// </summary>
		public class DOP
        {
            
            public float fGDOP;
            
            public float fPDOP;
            
            public float fHDOP;
            
            public float fVDOP;
            
            public float fTDOP;
        }
        /// <summary>
        /// Allocated once per instance; each Read overwrites its fields in place.
        /// </summary>
        public DOP dop = new DOP();
        public float fCutOffAngle;
        /// <summary>
        /// Null before Read, and whenever the decoded count is zero or negative.
        /// </summary>
        public uint[] arrTrackedPRN;
        /// <summary>
        /// Prevents a default instance of the <see cref="NovatelPseudoRangeDOPMessage"/> class from being created.
        /// </summary>
        private NovatelPseudoRangeDOPMessage()
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="NovatelPseudoRangeDOPMessage"/> class.
        /// </summary>
        /// <param name="Msg">The MSG.</param>
        public NovatelPseudoRangeDOPMessage(byte[] Msg) : base(Msg) { }

        /// <summary>
        /// Gets the type.
        /// </summary>
        /// <value>The type.</value>
        public override MessageType Type
        {
            get
            {
                return MessageType.PseudoRangeDOP;
            }
        }
		/// <summary>
		/// Reads this instance.
		/// </summary>
		/// <exception cref="System.Exception">Corrupt data! CRC check failed</exception>
		/// <exception cref="System.IO.EndOfStreamException"></exception>
		public unsafe override void Read()
        {
            // Get the message header

            base.Read();

            // Now read the message payload
            fixed (byte* pStorage = &m_byBuffer[0])
            {
                // Every field reuses the first four bytes of the shared buffer, and the pointer
                // reinterprets them in the machine's byte order; a short read means the stream
                // ended mid-message.
                if (4 != m_BinaryReader.Read(NovatelMessage.m_byBuffer, 0, 4))
                {
                    throw new System.IO.EndOfStreamException();
                }
                dop.fGDOP = *((float*)pStorage);

                if (4 != m_BinaryReader.Read(NovatelMessage.m_byBuffer, 0, 4))
                {
                    throw new System.IO.EndOfStreamException();
                }
                dop.fPDOP = *((float*)pStorage);

                if (4 != m_BinaryReader.Read(NovatelMessage.m_byBuffer, 0, 4))
                {
                    throw new System.IO.EndOfStreamException();
                }
                dop.fHDOP = *((float*)pStorage);

                // This fourth float is consumed so later fields stay aligned, but it is not
                // stored; fVDOP is computed instead as sqrt(PDOP² − HDOP²). For example, PDOP 2.5
                // and HDOP 1.5 give 2.0. When HDOP is 0, fVDOP keeps its previous value, and a
                // PDOP below HDOP yields NaN.
                if (4 != m_BinaryReader.Read(NovatelMessage.m_byBuffer, 0, 4))
                {
                    throw new System.IO.EndOfStreamException();
                }

                if (4 != m_BinaryReader.Read(NovatelMessage.m_byBuffer, 0, 4))
                {
                    throw new System.IO.EndOfStreamException();
                }
                dop.fTDOP = *((float*)pStorage);

                // VDOP
                if (dop.fHDOP != 0)
                    dop.fVDOP = (float)Math.Sqrt(dop.fPDOP * dop.fPDOP - dop.fHDOP * dop.fHDOP);

                if (4 != m_BinaryReader.Read(NovatelMessage.m_byBuffer, 0, 4))
                {
                    throw new System.IO.EndOfStreamException();
                }
                fCutOffAngle = *((float*)pStorage);

                int iTrackedPRN = 0;

                if (4 != m_BinaryReader.Read(NovatelMessage.m_byBuffer, 0, 4))
                {
                    throw new System.IO.EndOfStreamException();
                }
                iTrackedPRN = *((int*)pStorage);

                // On a seekable stream, a count needing more four-byte entries than bytes remain
                // is rejected before allocating; with 20 bytes left the limit is 5. Non-seekable
                // streams rely on the per-entry reads failing instead.
                if (m_BinaryReader.BaseStream.CanSeek &&
                    iTrackedPRN > (m_BinaryReader.BaseStream.Length - m_BinaryReader.BaseStream.Position) / 4)
                {
                    throw new System.IO.EndOfStreamException();
                }

                // A count of zero or below leaves the array null, and the loop below then does
                // nothing.
                arrTrackedPRN = iTrackedPRN > 0 ? new uint[iTrackedPRN] : null;

                for (long iTracked = 0; iTracked < iTrackedPRN; iTracked++)
                {
                    if (4 != m_BinaryReader.Read(NovatelMessage.m_byBuffer, 0, 4))
                    {
                        throw new System.IO.EndOfStreamException();
                    }
                    arrTrackedPRN[iTracked] = *((uint*)pStorage);
                }
            }

            // The CRC word sits directly after the last PRN, so it can be read only once the
            // variable-length list has been consumed; ReadUInt32 throws EndOfStreamException if it
            // is absent.
            if (!CheckCRCValue(m_BinaryReader.ReadUInt32()))
                throw new Exception("Corrupt data! CRC check failed");
        }
		/// <summary>
		/// Gets the tracked G p s satellites.
		/// </summary>
		/// <value>The tracked G p s satellites.</value>
		public int TrackedGPSSatellites
        {
            // Counts entries whose PRN lies in 1 to 32 inclusive; a null array yields 0 and
            // repeated PRNs are each counted, so {5, 40, 32} gives 2.
            get
            {
                int iSatellites = 0;

                if (null != arrTrackedPRN)
                {
                    for (int iTrackedIndex = 0; iTrackedIndex < arrTrackedPRN.Length; iTrackedIndex++)
                    {
                        // Count GPS satellites : PRN 1 - PRN 32                    
                        if (arrTrackedPRN[iTrackedIndex] >= 1u && arrTrackedPRN[iTrackedIndex] <= 32u)
                            iSatellites++;
                    }
                }

                return iSatellites;
            }
        }


    }
}
