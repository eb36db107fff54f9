/*
 * Writes the observation logging rates for static and moving work, both fixed at construction. The
 * record holds a zero byte, then the static rate, then the moving rate.
 */
using System;
using System.IO;

namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// AlrinorMdbObsLogRateRecord holds the observation logging rates for static and moving
    /// </summary>
    internal class AlrinorMdbObsLogRateRecord : AlrinorMdbRecord
    {
        /// <summary>
        /// Private and set only in the constructor, so a record's rates cannot change after it is
        /// created.
        /// </summary>
        private uint unObsLoggingRateStatic;
        private uint unObsLoggingRateMoving;

        public AlrinorMdbObsLogRateRecord(uint unObsRateStatic, uint unObsRateMoving)
        {
            unObsLoggingRateStatic = unObsRateStatic;
            unObsLoggingRateMoving = unObsRateMoving;
        }

        #region AlrinorMdbRecord Members

        public override MdbRecordType Type
        {
            get { return MdbRecordType.ObsLogRate; }
        }

        #endregion

        #region AlrinorMdbRecord Members

        public override void Save(Stream stm)
        {
            base.Save(stm);
            Write((byte)0); //place holder
            // Static comes before moving. Swapping these two writes would swap the rates for any
            // reader.
            Write(unObsLoggingRateStatic);
            Write(unObsLoggingRateMoving);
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
