/*
 * Writes a satellite-settings record: the base header, the placeholder byte, then the system bits
 * given to the constructor, after which FinalizeRecord fills in the length.
 */
using System;
using System.IO;

namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// Satellite settings record: the satellite systems (GNSSSystemFlag bits) that are logged.
    /// </summary>
    internal class AlrinorMdbSatelliteSettingsRecord : AlrinorMdbRecord
    {
        private byte m_bySatelliteSystems;

        public AlrinorMdbSatelliteSettingsRecord(byte bySatelliteSystems)
        {
            m_bySatelliteSystems = bySatelliteSystems;
        }

        #region AlrinorMdbRecord Members

        public override MdbRecordType Type
        {
            get { return MdbRecordType.SatelliteSettings; }
        }

        public override void Save(Stream stm)
        {
            base.Save(stm);

            Write((byte)0); //place holder
            Write(m_bySatelliteSystems);
            // With 2-byte ushorts and 1-byte bytes, the record is 7 bytes and the stored length is
            // 7 − 2 = 5, because the length leaves out the two sync bytes.
            FinalizeRecord();
        }

        public override void Load(Stream stm)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion
    }
}
