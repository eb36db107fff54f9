using System;

namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// VERSION log: model, serial number, hardware and firmware version of the receiver card (the
    /// first component of the log).
    /// </summary>
    internal class NovatelVersionMessage : NovatelMessage
    {
        private const int COMPONENT_LENGTH = 108;

        public string strModel;
        public string strSerialNumber;
        public string strHardwareVersion;
        public string strFirmwareVersion;

        public NovatelVersionMessage(byte[] Msg) : base(Msg) { }

        public override MessageType Type
        {
            get { return MessageType.Version; }
        }

        public override void Read()
        {
            base.Read();

            int nComponents = m_BinaryReader.ReadInt32();
            if (nComponents < 1)
                throw new System.IO.EndOfStreamException();

            m_BinaryReader.ReadUInt32();                    // component type
            strModel = ReadString(16);
            strSerialNumber = ReadString(16);
            strHardwareVersion = ReadString(16);
            strFirmwareVersion = ReadString(16);
            ReadString(16);                                 // boot version
            ReadString(12);                                 // compile date
            ReadString(12);                                 // compile time
            // the other components are not used
            m_BinaryReader.BaseStream.Seek((long)(nComponents - 1) * COMPONENT_LENGTH, System.IO.SeekOrigin.Current);

            ReadCRC();
        }
    }
}
