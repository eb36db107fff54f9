/*
 * Decodes a TerraStar subscription payload after the header read by the base class. The payload
 * holds a zero-terminated activation code, a type word, a capability word mapped to a service
 * type, and an end date built from a year and a day count. Five trailing words are skipped so the
 * reader lands on the CRC, which must match or Read throws.
 */
using System;
using System.IO;
using ALRINOR.Zeno.GNSS.Utilities;

namespace ALRINOR.Zeno.GNSS
{
    internal class NovatelTerraStarInfoMessage : NovatelMessage
    {

		/// <summary>
		/// Stored exactly as read, with no interpretation.
		/// </summary>
		public uint ulType;
        
		public DateTime dtServiceEndDate;
        
        public string strProductActivationCode;
        
        public Devices.PrecisePointPositioningType eServiceType;
        
        /// <summary>
        /// Prevents a default instance of the <see cref="NovatelTerraStarInfoMessage"/> class from being created.
        /// </summary>
        private NovatelTerraStarInfoMessage()
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="NovatelTerraStarInfoMessage"/> class.
        /// </summary>
        /// <param name="Msg">The MSG.</param>
        public NovatelTerraStarInfoMessage(byte[] Msg) : base(Msg) { }

        /// <summary>
        /// Gets the type.
        /// </summary>
        /// <value>The type.</value>
        public override MessageType Type
        {
            get
            {
                return MessageType.TerraStarInfo;
            }

        }
		/// <summary>
		/// Reads this instance.
		/// </summary>
		/// <exception cref="System.IO.EndOfStreamException">
		/// </exception>
		/// <exception cref="System.Exception">Corrupt data! CRC check failed</exception>
		public override void Read()
        {
            base.Read();

            int iCopyLength = 0;

            if (16 != this.Read(NovatelMessage.m_byBuffer, 0, 16))
            {
                throw new System.IO.EndOfStreamException();
            }
            // The code field is fixed at 16 bytes; the string stops at the first zero byte or
            // after 16 bytes, so "ABC" followed by zeros yields three characters.
            for (iCopyLength = 0; iCopyLength < 16 && NovatelMessage.m_byBuffer[iCopyLength] != 0; iCopyLength++) ;
            
            this.strProductActivationCode = new string(System.Text.Encoding.Unicode.GetChars(System.Text.Encoding.Convert(System.Text.Encoding.ASCII, System.Text.Encoding.Unicode, NovatelMessage.m_byBuffer, 0, iCopyLength)));

            this.ulType = m_BinaryReader.ReadUInt32();

            uint ulCapabilities = m_BinaryReader.ReadUInt32();


            // Bit 0x200 is tested before 0x400, so a word with both set, such as 0x600, gives
            // HPXP. A word with 0x400 alone gives XP, and one with neither bit gives Unknown.
            if ( (ulCapabilities & 0x200u) == 0x200u ||
                 ulCapabilities == 0xF00u)
            {
                eServiceType = Devices.PrecisePointPositioningType.HPXP;
            }
            else if ((ulCapabilities & 0x400u) == 0x400u)
            {
                eServiceType = Devices.PrecisePointPositioningType.XP;
            }
            else
            {
                eServiceType = Devices.PrecisePointPositioningType.Unknown;
            }

            // Now serviceData
            uint ulService_SubscribedDays = m_BinaryReader.ReadUInt32();
            uint ulService_SubscribedYear = m_BinaryReader.ReadUInt32();

            // A year of 0 leaves the default DateTime; otherwise the days are added to January 1
            // of that year, so 31 days gives February 1. A year above 9999 makes the DateTime
            // constructor throw.
            this.dtServiceEndDate = ulService_SubscribedYear > 0 ? new DateTime((int)ulService_SubscribedYear, 1, 1).AddDays(ulService_SubscribedDays) : new DateTime();

            // Ignore the remaining fields
            m_BinaryReader.ReadUInt32();
            m_BinaryReader.ReadUInt32();
            m_BinaryReader.ReadUInt32();
            m_BinaryReader.ReadUInt32();
            m_BinaryReader.ReadUInt32();

            // Check the CRC
            if (!CheckCRCValue(m_BinaryReader.ReadUInt32()))
                throw new Exception("Corrupt data! CRC check failed");
        }
    }
}
