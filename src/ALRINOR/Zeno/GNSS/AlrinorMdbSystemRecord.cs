/*
 * Writes the system record that identifies the instrument, the logging software and its version,
 * and the sensor. It writes the base header, then each public field in declaration order, then
 * FinalizeRecord for the length. Callers set the public fields before calling Save.
 */
using System;
using System.Text;
using System.IO;

namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// System record: the instrument, its firmware and the logging software.
    /// </summary>
    internal class AlrinorMdbSystemRecord : AlrinorMdbRecord
    {
        /// <summary>
        /// Widths given to the three string writes, one per text field.
        /// </summary>
        private const int INSTRUMENT_ID_LENGTH = 6;
        private const int SOFTWARE_NAME_LENGTH = 33;
        private const int EQUIPMENT_NO_LENGTH = 33;

        public string strInstrumentId;
        public string strSoftwareName;
        public byte bySoftwareMajorVersion;
        public byte bySoftwareMinorVersion;
        public ushort unFirmwareVersion;
        public ushort unFirmwareRelease;
        public string strEquipmentNo;
        public uint ulSerialNrId;
        public byte bySensorType;


        #region AlrinorMdbRecord Members

        public override MdbRecordType Type
        {
            get { return MdbRecordType.System; }
        }

        public override void Save(Stream stm)
        {
            base.Save(stm);

            Write(strInstrumentId, INSTRUMENT_ID_LENGTH, Encoding.ASCII);
            // Only the software name goes out in Encoding.Unicode (UTF-16); the other two strings
            // are ASCII, so the same text gives different bytes here.
            Write(strSoftwareName, SOFTWARE_NAME_LENGTH, Encoding.Unicode);
            Write(bySoftwareMajorVersion);
            Write(bySoftwareMinorVersion);
            Write(unFirmwareVersion);
            Write(unFirmwareRelease);
            Write(strEquipmentNo, EQUIPMENT_NO_LENGTH, Encoding.ASCII);
            Write(ulSerialNrId);
            Write(bySensorType);
            FinalizeRecord();
        }

        public override void Load(Stream stm)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion
    }
}
