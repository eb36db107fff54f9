/*
 * Writes the job record. It holds the GNSS time at save, a zero byte, and then the name,
 * description, creator and agency strings. Each string is passed with its own fixed length and
 * UTF-16 encoding.
 */
using System;
using System.Text;
using System.IO;

namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// AlrinorMdbJobRecord holds the job information record
    /// </summary>
    internal class AlrinorMdbJobRecord : AlrinorMdbRecord
    {
        /// <summary>
        /// Lengths passed to Write for each string field. The description gets 65, against 33 for
        /// each of the others.
        /// </summary>
        private const int JOB_NAME_LENGTH = 33;
        private const int USER_DESCR_LENGTH = 65;
        private const int NAME_OF_CREATOR_LENGTH = 33;
        private const int NAME_OF_AGENCY_LENGTH = 33;

        public string strName;
        public string strDescription; // Store (maximum 64) characters in the description field
        public string strCreator;
        public string strAgency;      // Says in the MDB-File spec that Agency should be blank for max speed

        #region AlrinorMdbRecord Members

        public override MdbRecordType Type
        {
            get { return MdbRecordType.Job; }
        }

        #endregion

        #region AlrinorMdbRecord Members

        public override void Save(Stream stm)
        {
            base.Save(stm);

            // Stamped with the clock at save time, not with a stored time.
            GNSSTime CurGpsTime = GNSSTime.Now();
            Write(CurGpsTime.unGPSweek);
            Write(CurGpsTime.ulGPSMilliSeconds);
            Write((byte)0); //place holder

            // Encoding.Unicode is UTF-16 little-endian, with two bytes per character. The header
            // record writes its file name in ASCII instead.
            Write(strName, JOB_NAME_LENGTH, Encoding.Unicode);
            Write(strDescription, USER_DESCR_LENGTH, Encoding.Unicode);
            Write(strCreator, NAME_OF_CREATOR_LENGTH, Encoding.Unicode);
            Write(strAgency, NAME_OF_AGENCY_LENGTH, Encoding.Unicode);
            FinalizeRecord();
        }

        #endregion

        #region AlrinorMdbRecord Members

        public override void Load(Stream stm)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion

    }
}
