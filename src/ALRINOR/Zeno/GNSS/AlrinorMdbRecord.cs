using System;
using System.IO;
using ALRINOR.Zeno.Data;

namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// A record of the measurement database: the sync bytes 9C AE, a 16-bit length counted from the
    /// length field to the end of the record, the record type byte, then the record's own fields.
    /// </summary>
    internal abstract class AlrinorMdbRecord : DataStorageRecord<MdbRecordType>
    {
        private static readonly byte[] s_arrSync = new byte[] { 0x9c, 0xae };

        /// <summary>
        /// Starts the record at the current position of the stream; the derived class writes its
        /// fields and then calls FinalizeRecord.
        /// </summary>
        public override void Save(Stream stm)
        {
            m_stm = stm;
            m_lOfs = stm.Position;
            ClearWriteBuffer();
            Write(s_arrSync, 0, s_arrSync.Length);
            Write((ushort)0);
            Write((byte)Type);
        }

        /// <summary>
        /// Reads sync, length and type at the current position of the stream; a record of another
        /// type throws.
        /// </summary>
        public override void Load(Stream stm)
        {
            m_stm = stm;
            m_lOfs = stm.Position;
            byte[] arrSync = new byte[s_arrSync.Length];
            Read(arrSync, 0, arrSync.Length);
            ushort unLength;
            Read(out unLength);
            byte byType;
            Read(out byType);
            if (arrSync[0] != s_arrSync[0] || arrSync[1] != s_arrSync[1] || byType != (byte)Type)
            {
                throw new InvalidDataException("Not a record of type " + Type);
            }
        }

        /// <summary>
        /// Writes the record length into the record started by Save.
        /// </summary>
        protected void FinalizeRecord()
        {
            long lEnd = m_stm.Position;
            m_stm.Seek(m_lOfs + s_arrSync.Length, SeekOrigin.Begin);
            Write((ushort)(lEnd - m_lOfs - s_arrSync.Length));
            m_stm.Seek(lEnd, SeekOrigin.Begin);
        }
    }
}
