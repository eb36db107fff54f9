using System;
using System.Text;
using System.IO;

namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// AlrinorMdbHeaderRecord holds the MDB header records which is the first 
    /// record in the MDB binary file
    /// </summary>
    internal class AlrinorMdbHeaderRecord : AlrinorMdbRecord
    {
        private const int MDB_NAME_OF_PREV_FILE_LENGTH = 64;

        public string m_strPreviousFile = "";

        #region AlrinorMdbRecord Members

        public override MdbRecordType Type
        {
            get { return MdbRecordType.Header; }
        }

        #endregion

        #region AlrinorMdbRecord Members

        /// <summary>
        /// The header is the first record in the file. Its timestamp is the time of saving, and its
        /// (type, version) table tells the reader how to parse every later record type.
        /// </summary>
        public override void Save(Stream stm)
        {
            base.Save(stm);
            GNSSTime CurGpsTime = GNSSTime.Now();
            Write(CurGpsTime.unGPSweek);
            Write(CurGpsTime.ulGPSMilliSeconds);

            //Write supported MDB Records Type
            //
            // Warning: if the MDB Record sizes are defined in the Write method and add/remove for a record type, 
            // change of the size of a record can ruin the convertion of the MDDB-File to RINEX by alrinor convertiion software
            //
            Write((byte)1);
            Write((byte)7);
            // The count has to equal the number of pairs written below, which is currently 41.
            // Adding or removing a pair without updating it misaligns the previous-file name and
            // everything after it.
            Write((byte)41); // number of (record type, version) pairs following

            Write((byte)MdbRecordType.Header);
            Write((byte)17);

            Write((byte)MdbRecordType.Job);
            Write((byte)17);

            // Numeric type codes stand for record types that have no enum member used here. They
            // must stay in this sequence.
            Write((byte)104);
            Write((byte)49);

            Write((byte)105);
            Write((byte)17);

            Write((byte)108);
            Write((byte)49);

            Write((byte)MdbRecordType.MovingAntennaHeight);
            Write((byte)17);

            Write((byte)MdbRecordType.DateTimePos);
            Write((byte)17);

            Write((byte)111);
            Write((byte)49);

            Write((byte)MdbRecordType.Initialization);
            Write((byte)17);

            Write((byte)113);
            Write((byte)49);

            Write((byte)114);
            Write((byte)33);

            Write((byte)MdbRecordType.GPSEphemeris);
            Write((byte)17);

            Write((byte)116);
            Write((byte)17);

            Write((byte)117);
            Write((byte)17);

            // Observation records are announced with version 1, which matches the layout produced
            // by AlrinorMdbNewObservationRecord.
            Write((byte)MdbRecordType.Observation);
            Write((byte)1);

            Write((byte)MdbRecordType.GPSAlmanac);
            Write((byte)17);

            Write((byte)MdbRecordType.IonosphereUTC);
            Write((byte)17);

            Write((byte)123);
            Write((byte)17);

            Write((byte)MdbRecordType.Page25_4);
            Write((byte)17);

            Write((byte)125);
            Write((byte)17);

            Write((byte)MdbRecordType.CanceledPoint);
            Write((byte)17);

            Write((byte)MdbRecordType.ObsLogRate);
            Write((byte)17);

            Write((byte)130);
            Write((byte)17);

            Write((byte)MdbRecordType.Interval);
            Write((byte)33);

            Write((byte)132);
            Write((byte)17);

            Write((byte)133);
            Write((byte)17);

            Write((byte)MdbRecordType.GlonassAlmanac);
            Write((byte)17);

            Write((byte)MdbRecordType.GlonassEphemeris);
            Write((byte)17);

            Write((byte)MdbRecordType.GlonassClockInfo);
            Write((byte)17);

            Write((byte)143);
            Write((byte)1);

            Write((byte)MdbRecordType.GalileoEphemeris);
            Write((byte)1);

            Write((byte)145);
            Write((byte)1);

            Write((byte)146);
            Write((byte)1);

            Write((byte)147);
            Write((byte)1);

            Write((byte)149);
            Write((byte)1);

            Write((byte)MdbRecordType.BDSEphemeris);
            Write((byte)1);

            Write((byte)150);
            Write((byte)1);

            Write((byte)151);
            Write((byte)1);

            Write((byte)153);
            Write((byte)1);

            Write((byte)154);
            Write((byte)1);

            Write((byte)155);
            Write((byte)1);

            // type of previous mdb file name
            Write(m_strPreviousFile, MDB_NAME_OF_PREV_FILE_LENGTH, Encoding.ASCII);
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
