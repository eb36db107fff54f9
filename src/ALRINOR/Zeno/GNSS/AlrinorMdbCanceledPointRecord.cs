/*
 * Writes a record that marks a point as canceled. It is stamped with the GNSS time at the moment
 * of saving and tagged with the current interval ID, which is shared through MdbDataStorage.
 */
using System;
using System.IO;
using ALRINOR.Zeno.Data;

namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// AlrinorMdbCanceledPointRecord marks a canceled point in the current interval
    /// </summary>
    internal class AlrinorMdbCanceledPointRecord : AlrinorMdbRecord
    {
        #region AlrinorMdbRecord Members

        public override MdbRecordType Type
        {
            get { return MdbRecordType.CanceledPoint; }
        }

        #endregion

        #region AlrinorMdbRecord Members

        public override void Save(Stream stm)
        {
            base.Save(stm);
            // Uses the clock at save time rather than a stored time, so saving later gives a later
            // stamp.
            GNSSTime CurGpsTime = GNSSTime.Now();
            Write(CurGpsTime.unGPSweek);
            Write(CurGpsTime.ulGPSMilliSeconds);
            Write((byte)0); //placeholder
            // Reads the static current interval ID with the same 0, 6 arguments the interval
            // record uses, so both records carry matching IDs.
            Write(MdbDataStorage.s_byCurrentIntervalID, 0, 6);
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
