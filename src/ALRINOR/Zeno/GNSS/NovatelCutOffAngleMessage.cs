using System;

namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// ECUTOFF / GLOECUTOFF log: the elevation cut-off angle of GPS or GLONASS.
    /// </summary>
    internal class NovatelCutOffAngleMessage : NovatelMessage
    {
        public float fCutOffAngle;

        public NovatelCutOffAngleMessage(byte[] Msg) : base(Msg) { }

        public override MessageType Type
        {
            get { return MsgHdr.unMessageID == (ushort)MessageType.CutOffAngleGlonass ? MessageType.CutOffAngleGlonass : MessageType.CutOffAngleGPS; }
        }

        public override void Read()
        {
            base.Read();

            fCutOffAngle = m_BinaryReader.ReadSingle();
            // the rest of the payload is not used
            m_BinaryReader.BaseStream.Seek(MsgHdr.byHeaderLength + MsgHdr.unMessageLength, System.IO.SeekOrigin.Begin);

            ReadCRC();
        }
    }
}
