/*
 * Emits an initialization record with no fields of its own. Save places an empty payload between
 * base.Save and FinalizeRecord.
 */
using System;
using System.IO;

namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// AlrinorMdbInitializationRecord holds the initialization record
    /// </summary>
    internal class AlrinorMdbInitializationRecord : AlrinorMdbRecord
    {
        #region AlrinorMdbRecord Members

        public override MdbRecordType Type
        {
            get { return MdbRecordType.Initialization; }
        }

        #endregion

        #region AlrinorMdbRecord Members

        /// <summary>
        /// The header record lists Initialization with version byte 17.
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
