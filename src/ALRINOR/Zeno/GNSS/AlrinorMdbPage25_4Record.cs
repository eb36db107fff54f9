/*
 * Emits a page 25/4 record with no payload of its own. Save writes only what base.Save and
 * FinalizeRecord produce.
 */
using System;
using System.IO;

namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// AlrinorMdbPage25_4Record holds the page 25/4 record
    /// </summary>
    internal class AlrinorMdbPage25_4Record : AlrinorMdbRecord
    {
        #region AlrinorMdbRecord Members

        public override MdbRecordType Type
        {
            get { return MdbRecordType.Page25_4; }
        }

        #endregion

        #region AlrinorMdbRecord Members

        /// <summary>
        /// Any fields for this record would go between the base.Save and FinalizeRecord calls.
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
