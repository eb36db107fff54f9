/*
 * Emits a Glonass clock info record with no payload. Save only calls base.Save and then
 * FinalizeRecord.
 */
using System;
using ALRINOR.Zeno.GNSS.Utilities;
using System.IO;

namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// AlrinorMdbGlonassClockInfoRecord holds the Glonass clock info record
    /// </summary>
    internal class AlrinorMdbGlonassClockInfoRecord : AlrinorMdbRecord
    {
        #region AlrinorMdbRecord Members

        public override MdbRecordType Type
        {
            get { return MdbRecordType.GlonassClockInfo; }
        }

        #endregion

        #region AlrinorMdbRecord Members

        /// <summary>
        /// Nothing is written between the two calls, so the record holds only what the base class
        /// produces.
        /// </summary>
        public override void Save(Stream stm)
        {
            base.Save(stm);			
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
