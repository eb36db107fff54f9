/*
 * Emits a date/time/position record with an empty payload. Save writes only what base.Save and
 * FinalizeRecord produce, so the record has no fields of its own.
 */
using System;
using System.IO;

namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// AlrinorMdbDateTimePosRecord holds the date/time/position record
    /// </summary>
    internal class AlrinorMdbDateTimePosRecord : AlrinorMdbRecord
    {
        #region AlrinorMdbRecord Members

        public override MdbRecordType Type
        {
            get { return MdbRecordType.DateTimePos; }
        }

        #endregion

        #region AlrinorMdbRecord Members

        /// <summary>
        /// Any payload for this record would have to go between these two calls.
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
