using System;

namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// RXSTATUS log: error word and receiver status word.
    /// </summary>
    internal class NovatelReceiverStatusMessage : NovatelMessage
    {
        public uint ulReceiverStatus;

        public NovatelReceiverStatusMessage(byte[] Msg) : base(Msg) { }

        public override MessageType Type
        {
            get { return MessageType.ReceiverStatus; }
        }

        public override void Read()
        {
            base.Read();

            m_BinaryReader.ReadUInt32();
            m_BinaryReader.ReadUInt32();
            ulReceiverStatus = m_BinaryReader.ReadUInt32();
            // the rest of the payload is not used
            m_BinaryReader.BaseStream.Seek(MsgHdr.byHeaderLength + MsgHdr.unMessageLength, System.IO.SeekOrigin.Begin);

            ReadCRC();
        }
    }
}
