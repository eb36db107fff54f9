using System;

namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// Antenna type log of the receiver: the antenna type code.
    /// </summary>
    internal class NovatelAntennaTypeMessage : NovatelMessage
    {
        public byte byAntennaType;

        public NovatelAntennaTypeMessage(byte[] Msg) : base(Msg) { }

        public override MessageType Type
        {
            get { return MessageType.AntennaType; }
        }

        public override void Read()
        {
            base.Read();

            byAntennaType = (byte)m_BinaryReader.ReadUInt32();
            // the rest of the payload is not used
            m_BinaryReader.BaseStream.Seek(MsgHdr.byHeaderLength + MsgHdr.unMessageLength, System.IO.SeekOrigin.Begin);

            ReadCRC();
        }
    }
}
