using System;
using System.IO;

namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// A binary log of the receiver: the 28-byte header (sync AA 44 12, header length, message ID,
    /// message length, time status, GPS week and milliseconds, receiver status...), the payload
    /// that each derived class reads in Read, and a CRC32 over header and payload.
    /// </summary>
    internal abstract class NovatelMessage
    {
        /// <summary>
        /// Header time status with which the observations carry both frequencies (fine steering).
        /// </summary>
        public const byte TIMESTATUS_DUAL_FREQ_AVAILABLE = (byte)TimeStatus.FINESTEERING;

        /// <summary>
        /// Scratch buffer shared by all messages for the pointer reads of their fields.
        /// </summary>
        public static byte[] m_byBuffer = new byte[16];

        public class MessageHeader
        {
            public byte byHeaderLength;
            public ushort unMessageID;
            public ushort unMessageLength;
            public byte byTimeStatus;
            public GNSSTime MsgTime;
            public uint ulReceiverStatus;
        }

        public MessageHeader MsgHdr = new MessageHeader();

        protected BinaryReader m_BinaryReader;

        private byte[] m_byMessage;

        protected NovatelMessage()
        {
        }

        public NovatelMessage(byte[] Msg)
        {
            m_byMessage = Msg;
            m_BinaryReader = new BinaryReader(new MemoryStream(Msg, false));
        }

        public abstract MessageType Type { get; }

        /// <summary>
        /// Reads the header; the derived classes read their payload after it.
        /// </summary>
        public virtual void Read()
        {
            ReadHeader();
        }

        protected void ReadHeader()
        {
            m_BinaryReader.BaseStream.Seek(3, SeekOrigin.Begin);            // sync
            MsgHdr.byHeaderLength = m_BinaryReader.ReadByte();
            MsgHdr.unMessageID = m_BinaryReader.ReadUInt16();
            m_BinaryReader.ReadByte();                                      // message type
            m_BinaryReader.ReadByte();                                      // port address
            MsgHdr.unMessageLength = m_BinaryReader.ReadUInt16();
            m_BinaryReader.ReadUInt16();                                    // sequence
            m_BinaryReader.ReadByte();                                      // idle time
            MsgHdr.byTimeStatus = m_BinaryReader.ReadByte();
            MsgHdr.MsgTime.unGPSweek = m_BinaryReader.ReadUInt16();
            MsgHdr.MsgTime.ulGPSMilliSeconds = m_BinaryReader.ReadUInt32();
            MsgHdr.ulReceiverStatus = m_BinaryReader.ReadUInt32();
            // the payload starts after the header length the message gives
            m_BinaryReader.BaseStream.Seek(MsgHdr.byHeaderLength, SeekOrigin.Begin);
        }

        /// <summary>
        /// Compares the CRC just read with the CRC of all bytes before it.
        /// </summary>
        protected bool CheckCRCValue(uint ulCRC)
        {
            int nCount = (int)m_BinaryReader.BaseStream.Position - sizeof(uint);
            return nCount > 0 && ulCRC == CRC32.ComputeCRCValue(m_byMessage, nCount);
        }

        /// <summary>
        /// Reads up to nCount payload bytes into arrBuffer and returns how many were read.
        /// </summary>
        protected int Read(byte[] arrBuffer, int nIndex, int nCount)
        {
            return m_BinaryReader.Read(arrBuffer, nIndex, nCount);
        }

        /// <summary>
        /// Reads a fixed-size, zero-padded text field.
        /// </summary>
        protected string ReadString(int nLength)
        {
            byte[] arrBytes = m_BinaryReader.ReadBytes(nLength);
            if (arrBytes.Length != nLength)
                throw new EndOfStreamException();
            int nEnd = Array.IndexOf(arrBytes, (byte)0);
            return System.Text.Encoding.ASCII.GetString(arrBytes, 0, nEnd < 0 ? nLength : nEnd);
        }

        /// <summary>
        /// Reads the CRC after the payload and throws when it does not match.
        /// </summary>
        protected void ReadCRC()
        {
            if (!CheckCRCValue(m_BinaryReader.ReadUInt32()))
                throw new Exception("Corrupt data! CRC check failed");
        }
    }
}
