using System;

namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// CHANCONFIGLIST log: the channel configuration set in use.
    /// </summary>
    internal class NovatelChannelConfigMessage : NovatelMessage
    {
        public byte byConfigurationType;

        public NovatelChannelConfigMessage(byte[] Msg) : base(Msg) { }

        public override MessageType Type
        {
            get { return MessageType.ChannelConfiguration; }
        }

        public override void Read()
        {
            base.Read();

            byConfigurationType = (byte)m_BinaryReader.ReadUInt32();
            // the rest of the payload is not used
            m_BinaryReader.BaseStream.Seek(MsgHdr.byHeaderLength + MsgHdr.unMessageLength, System.IO.SeekOrigin.Begin);

            ReadCRC();
        }
    }
}
