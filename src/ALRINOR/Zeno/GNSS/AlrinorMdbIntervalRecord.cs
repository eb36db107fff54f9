using System;
using System.IO;
using ALRINOR.Zeno.Data;

namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// AlrinorMdbIntervalRecord marks the start or end of an observation interval
    /// </summary>
    internal class AlrinorMdbIntervalRecord : AlrinorMdbRecord
    {
        public GNSSTime ObsStartOrEndTime;
        public byte byGnssFlag = 3;
        /// <summary>
        /// 12 is 4 | 8, so by default both the optional time block and the GNSS flag byte are
        /// written.
        /// </summary>
        public byte byIntervalFlag = 12; // = 4 (obsEnd present), 8(gnssFlag present)
        #region AlrinorMdbRecord Members

        public override MdbRecordType Type
        {
            get { return MdbRecordType.Interval; }
        }

        #endregion

        #region AlrinorMdbRecord Members

        /// <summary>
        /// The record length depends on byIntervalFlag. Bit 4 adds 6 bytes and bit 8 adds 1 byte,
        /// so readers rely on the flag to know the size.
        /// </summary>
        public override void Save(Stream stm)
        {
            base.Save(stm);
            Write(ObsStartOrEndTime.unGPSweek);
            Write(ObsStartOrEndTime.ulGPSMilliSeconds);
            // Uses the shared current interval ID, the same one the canceled-point record writes.
            Write(MdbDataStorage.s_byCurrentIntervalID, 0, 6);
            Write(byIntervalFlag);
            if ((byIntervalFlag & 4) == 4)
            {
                //Warning: Don't know why, but this two bytes are needed (although no obsEnd is in mdb file)
                Write(ObsStartOrEndTime.unGPSweek);
                Write(ObsStartOrEndTime.ulGPSMilliSeconds);
            }
            if ((byIntervalFlag & 8) == 8)
                Write(byGnssFlag);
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
