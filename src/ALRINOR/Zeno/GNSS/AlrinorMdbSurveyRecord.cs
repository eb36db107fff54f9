/*
 * Writes a survey record that marks a session state: the base header, the current GPS time, then
 * the state as one byte, with FinalizeRecord filling in the length.
 */
using System;
using System.IO;

namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// Survey record: start, stop or file split of a survey session.
    /// </summary>
    internal class AlrinorMdbSurveyRecord : AlrinorMdbRecord
    {
        private SurveyRecordState m_eState;

        public AlrinorMdbSurveyRecord(SurveyRecordState eState)
        {
            m_eState = eState;
        }

        #region AlrinorMdbRecord Members

        public override MdbRecordType Type
        {
            get { return MdbRecordType.Survey; }
        }

        public override void Save(Stream stm)
        {
            base.Save(stm);

            // The time is read when Save runs, not when the record is built, so it is the moment
            // the record is written.
            GNSSTime CurGpsTime = GNSSTime.Now();
            Write(CurGpsTime.unGPSweek);
            Write(CurGpsTime.ulGPSMilliSeconds);
            Write((byte)m_eState);
            FinalizeRecord();
        }

        public override void Load(Stream stm)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion
    }
}
