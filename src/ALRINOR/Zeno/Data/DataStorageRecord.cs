/*
 * Reads and writes the fields of a binary record on the shared stream m_stm, with Seek offsets
 * taken from the record start m_lOfs. Whole-value reads and writes copy a value's bytes in the
 * machine's native byte order. Strings are fixed-width, zero-terminated fields. A second set of
 * Write overloads packs values into a given number of bits, most significant bit first: completed
 * bytes go out at once, and the partial last byte waits in m_byBuf until FlushWriteBuffer pads it
 * with zeros. Subclasses supply Save, Load and a Type value of the generic parameter.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.CompilerServices;
using System.IO;

namespace ALRINOR.Zeno.Data
{
    internal abstract class DataStorageRecord<T>
    {
        #region fields

        protected long m_lOfs;
        protected Stream  m_stm;

        /// <summary>
        /// Scratch buffer with two uses: the typed reads load their bytes here, and the bit writes
        /// collect pending bits here. A read between bit writes overwrites any unflushed bits.
        /// Because bit writes OR into this buffer, it must be cleared with ClearWriteBuffer before
        /// packing starts after a read. Eight bytes hold a double, or a 32-bit write plus up to 7
        /// pending bits.
        /// </summary>
        private byte[] m_byBuf = new byte[8];

        /// <summary>
        /// Count of pending bits in m_byBuf; each bit write leaves it below 8, so between calls
        /// only m_byBuf[0] holds pending bits.
        /// </summary>
        private int m_nBitIndex;

        #endregion

        #region methods

        /// <summary>
        /// m_lOfs is added for every SeekOrigin, so the offset is relative to the record only with
        /// SeekOrigin.Begin.
        /// </summary>
        protected void Seek(long offset, SeekOrigin loc)
        {
            m_stm.Seek(m_lOfs + offset, loc);
        }

        protected void Read(out byte val)
        {
            Read(1);
            val = m_byBuf[0];
        }

        protected void Read(out sbyte val)
        {
            Read(1);
            val = (sbyte)m_byBuf[0];
        }

        /// <summary>
        /// The bytes are taken in the machine's native order, matching the pointer-based Write
        /// overloads; the other multi-byte reads do the same.
        /// </summary>
        protected unsafe void Read(out short val)
        {
            Read(2);
            fixed (byte* _p = m_byBuf)
            {
                val = *(short*)_p;
            }
        }

        protected unsafe void Read(out ushort val)
        {
            Read(2);
            fixed (byte* _p = m_byBuf)
            {
                val = *(ushort*)_p;
            }
        }

        protected unsafe void Read(out int val)
        {
            Read(4);
            fixed (byte* _p = m_byBuf)
            {
                val = *(int*)_p;
            }
        }

        protected unsafe void Read(out uint val)
        {
            Read(4);
            fixed (byte* _p = m_byBuf)
            {
                val = *(uint*)_p;
            }
        }

        protected unsafe void Read(out float val)
        {
            Read(4);
            fixed (byte* _p = m_byBuf)
            {
                val = *(float*)_p;
            }
        }

        protected unsafe void Read(out double val)
        {
            Read(8);
            fixed (byte* _p = m_byBuf)
            {
                val = *(double*)_p;
            }
        }

        /// <summary>
        /// size counts characters; for UTF-16 (Encoding.Unicode) it is doubled into a byte count.
        /// Exactly that many bytes are consumed, and the text ends at the first terminator: one
        /// zero byte for ASCIIEncoding, otherwise two zero bytes in a row.
        /// </summary>
        protected void Read(out string val, int size, Encoding ec)
        {
            if (ec == Encoding.Unicode)
            {
                size *= 2;
            }

            int i;
            byte[] _buffer = new byte[size];
            for (i = 0; i < size; ++i)
            {
                _buffer[i] = (byte)0;
            }
            Read(_buffer, 0, size);
            int _max = (ec is ASCIIEncoding) ? 1 : 2;
            i = 0;
            int _zeroCount;
            // The loop stops with i just past the terminator. Example: ASCII "AB\0\0" with size 4
            // hits a zero at index 2, exits with i = 3, and GetString takes bytes 0..1, giving
            // "AB". For UTF-16 "A" (41 00 00 00), the count reaches 2 at index 2, i = 3, and bytes
            // 0..1 decode to "A".
            for (_zeroCount = 0; (i < size) && (_zeroCount != _max); ++i)
            {
                _zeroCount = (_buffer[i] == 0) ? _zeroCount + 1 : 0;
            }
            // i <= _max means the terminator came first, so the result is an empty string.
            val = (i > _max) ? ec.GetString(_buffer, 0, i - 1) : "";
        }

        /// <summary>
        /// A short read counts as an error here: receiving fewer than nCount bytes throws
        /// EndOfStreamException.
        /// </summary>
        protected void Read(byte[] byBuffer, int nOffset, int nCount)
        {
            if (nCount != m_stm.Read(byBuffer, nOffset, nCount))
            {
                throw new System.IO.EndOfStreamException();
            }
        }

        /// <summary>
        /// Fills the front of m_byBuf for the typed reads; a short read throws rather than leaving
        /// stale bytes in place.
        /// </summary>
        private void Read(int nBytesToRead)
        {
            if (nBytesToRead != m_stm.Read(m_byBuf, 0, nBytesToRead))
            {
                throw new System.IO.EndOfStreamException();
            }
        }

        protected unsafe void Write(byte val)
        {
            Write(&val, 1);
        }

        protected unsafe void Write(sbyte val)
        {
            Write((byte*)&val, 1);
        }

        protected unsafe void Write(short val)
        {
            Write((byte*)&val, 2);
        }

        protected unsafe void Write(ushort val)
        {
            Write((byte*)&val, 2);
        }

        protected unsafe void Write(int val)
        {
            Write((byte*)&val, 4);
        }

        protected unsafe void Write(uint val)
        {
            Write((byte*)&val, 4);
        }

        protected unsafe void Write(float val)
        {
            Write((byte*)&val, 4);
        }

        protected unsafe void Write(double val)
        {
            Write((byte*)&val, 8);
        }

        protected  void Write(byte[] byBuffer, int nOffset, int nCount)
        {
            m_stm.Write(byBuffer, nOffset, nCount);
        }

        /// <summary>
        /// Writes straight to m_stm in memory order, bypassing m_byBuf. Any pending bits stay
        /// pending, and these bytes land in the stream ahead of them.
        /// </summary>
        unsafe void Write(byte* pby, int nBytesToWrite)
        {
            for (int i = 0; i < nBytesToWrite; ++i)
            {
                m_stm.WriteByte(pby[i]);
            }
        }

        public abstract void Save(Stream stm);

        public abstract void Load(Stream stm);

        public abstract T Type { get; }

        /// <summary>
        /// Signed overloads pass on the two's-complement bit pattern; for example, -1 written in 3
        /// bits gives 111.
        /// </summary>
        protected void Write(sbyte val, byte nNumBits)
        {
            Write((byte)val, nNumBits);
        }

        protected void Write(byte val, byte nNumBits)
        {
            if (nNumBits > 8)
            {
                throw new Exception();
            }

            Write(new byte[] { val }, nNumBits);
        }

        protected void Write(short val, byte nNumBits)
        {
            Write((ushort)val, nNumBits);
        }

        /// <summary>
        /// On a little-endian machine the swap makes GetBytes return big-endian order, so the
        /// low-order bits sit last in the array, where Write(byte[], byte) takes them from.
        /// Example: 12 bits of 0x0ABC give bytes 0A BC; the 4-bit remainder 0xA is packed first,
        /// then 0xBC.
        /// </summary>
        protected void Write(ushort val, byte nNumBits)
        {
            if (nNumBits > 16)
            {
                throw new Exception();
            }
            if (BitConverter.IsLittleEndian == true)
            {
                val = (ushort)((val >> 8) | (val << 8));
            }

            Write(BitConverter.GetBytes(val), nNumBits);
        }

        protected void Write(int val, byte nNumBits)
        {
            Write((uint)val, nNumBits);
        }

        protected void Write(uint val, byte nNumBits)
        {
            if (nNumBits > 32)
            {
                throw new Exception();
            }

            //swap endian
            if (BitConverter.IsLittleEndian == true)
            {
                // Reverses all four bytes, so 0x11223344 becomes 0x44332211.
                val = (val >> 24) | ((val >> 8) & 0xFF00) | ((val & 0xFF00) << 8) | ((val & 0xFF) << 24);
            }

            Write(BitConverter.GetBytes(val), nNumBits);
        }

        /// <summary>
        /// Packs the low nNumBits of the big-endian value in byVal, using its last nCount bytes.
        /// The first of those bytes supplies nNumBits % 8 bits (8 when that is zero), and each
        /// later byte supplies all 8.
        /// </summary>
        protected void Write(byte[] byVal, byte nNumBits)
        {
            int nCount = (nNumBits - 1) / 8 + 1;
            if (nCount < 0)
            {
                throw new Exception();
            }

            for (int i = byVal.Length - nCount; i < byVal.Length; ++i)
            {
                int bitsleft = m_nBitIndex % 8;
                int emptyBitsLeft = 8 - bitsleft;
                int nIndex = m_nBitIndex / 8;
                int nBits = nNumBits % 8;
                if (nBits == 0)
                {
                    nBits = 8;
                }
                // The new bits fit in the free low bits of the current byte, so they are shifted
                // left to sit right after the pending ones. Example: with 3 pending bits and 4 new
                // bits, emptyBitsLeft is 5 and the shift is 1, filling bits 4..1.
                if (nBits <= emptyBitsLeft)
                {
                    m_byBuf[nIndex] |= (byte)((byVal[i] & (0xFF >> (8 - nBits))) << (emptyBitsLeft - nBits));
                }
                else
                {
                    // Otherwise the top bits complete the current byte and the remaining rBits
                    // start the next byte at its high end. Example: with 6 pending bits and 8 new
                    // bits, 2 bits go into the current byte and 6 into the next, shifted left by
                    // 2.
                    int rBits = nBits - emptyBitsLeft;
                    m_byBuf[nIndex] |= (byte)((byVal[i] >> rBits) & (0xFF >> (8 - emptyBitsLeft)));
                    m_byBuf[++nIndex] |= (byte)(byVal[i] << (8 - rBits));
                }
                m_nBitIndex += nBits;
                nNumBits -= (byte)nBits;
            }
            // Emits every completed byte, moves the partial byte to index 0 and clears the rest,
            // so the next OR starts from zeros.
            nCount = m_nBitIndex / 8;
            if (nCount >= 1)
            {
                Write(m_byBuf, 0, nCount);
                m_nBitIndex %= 8;
                m_byBuf[0] = m_byBuf[nCount];
                Array.Clear(m_byBuf, 1, m_byBuf.Length - 1);
            }
        }

        /// <summary>
        /// size is a fixed width in characters. The field is zero-padded, and its last byte (two
        /// for UTF-16) is forced to zero, so a string of exactly size characters loses its last
        /// one: "ABCD" in 4 ASCII bytes is stored as "ABC\0", which Read returns as "ABC". A null
        /// or empty string writes all zeros.
        /// </summary>
        protected void Write(string val, int size, Encoding ec)
        {
            if (val != null && val.Length > size)
            {
                throw new OverflowException();
            }

            if (ec == Encoding.Unicode)
            {
                size *= 2;
            }
            byte[] _buffer = new byte[size];
            Array.Clear(_buffer, 0, size);
            if (val != null && val.Length > 0)
            {
                Encoding.Convert(Encoding.Unicode, ec, Encoding.Unicode.GetBytes(val)).CopyTo(_buffer, 0);

                _buffer[size - 1] = 0;
                if (ec == Encoding.Unicode)
                {
                    _buffer[size - 2] = 0;
                }
            }
            m_stm.Write(_buffer, 0, size);
        }

        /// <summary>
        /// Discards pending bits without writing them.
        /// </summary>
        protected void ClearWriteBuffer()
        {
            m_nBitIndex = 0;
            Array.Clear(m_byBuf, 0, m_byBuf.Length);
        }

        /// <summary>
        /// Writes the pending bits, padded with zero low bits to a whole byte, then clears them;
        /// for example, 3 pending bits emit one byte. Call this after a record's last bit write, or
        /// those bits never reach the stream.
        /// </summary>
        protected void FlushWriteBuffer()
        {
            int nCount = m_nBitIndex / 8;
            if ((m_nBitIndex % 8) > 0)
            {
                ++nCount;
            }
            if (nCount > 0)
            {
                Write(m_byBuf, 0, nCount); ClearWriteBuffer();
            }
        }

        #endregion
    }
}
