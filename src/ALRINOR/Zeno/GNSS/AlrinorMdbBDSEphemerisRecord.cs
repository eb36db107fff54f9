/*
 * Serializes one BeiDou ephemeris as an MDB record. Callers fill the public fields and then call
 * Save, which places a fixed-order payload between base.Save and FinalizeRecord. The payload
 * starts with the receive time and a constant byte. It then holds each ephemeris field in the
 * order given by the record[] notes.
 */
using System;
using ALRINOR.Zeno.GNSS.Utilities;
using System.IO;

namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// AlrinorMdbBDSEphemerisRecord holds the BDS satellite ephemeris record 
    /// </summary>
    internal class AlrinorMdbBDSEphemerisRecord : AlrinorMdbRecord
    {
        /// <summary>
        /// Receive time of the ephemeris. Save writes its week, then its milliseconds, ahead of the
        /// satellite fields.
        /// </summary>
        public GNSSTime Time;

        //satellite info
        public byte bySVID;   //record[0]
        public ushort unGPSweek; //record[1], set to 0 for GPS

        //UserRangeAccuracy field
        public uint ulToe; //record[2] & 0xFFFFFF
        public byte byURAI; //record[2] & 0xFF000000 >> 24
        public byte bySatH1; //record[3]
        public float fTGD1; //record[4]
        public float fTGD2; //record[5]
        public byte byIODC; //record[6]
        public byte byIODE; //record[7]
        public uint ulToc; //record[8]

        //clock model parameters
        public float fAf0; //record[9]
        public float fAf1; //record[10]
        public float fAf2; //record[11]

        // satellite orbit
        public double dSqrtA; //record[12]
        public double dE;     //record[13]
        public double dOmega; //record[14]
        public float fDeltaN; //record[15]
        public double dM0;    //record[16]
        public double dOmega0; //record[17]
        public float fOmegaDot; //record[18]
        public double dI0; //record[19]
        public float fIDot; //record[20]
        public float fCuc; //record[21]
        public float fCus; //record[22]
        public float fCrc; //record[23]
        public float fCrs; //record[24]
        public float fCic; //record[25]
        public float fCis; //record[26]
        #region AlrinorMdbRecord Members

        /// <summary>
        /// The header record lists BDSEphemeris with version byte 1 among its supported types.
        /// </summary>
        public override MdbRecordType Type
        {
            get { return MdbRecordType.BDSEphemeris; }
        }

        #endregion

        #region AlrinorMdbRecord Members

        /// <summary>
        /// The order of the Write calls is the record layout. Reordering, adding or dropping a
        /// Write shifts every later field for whatever reads the file.
        /// </summary>
        public override void Save(Stream stm)
        {
            base.Save(stm);

            // GPS Time when ephemeris was received
            Write(Time.unGPSweek);
            Write(Time.ulGPSMilliSeconds);

            // Constant 1 written between the receive time and the satellite ID; it carries no
            // field value.
            Write((byte)1); //Unknown

            Write(bySVID);
            Write(unGPSweek);
            Write(ulToe, 24);
            Write(byURAI);
            Write(bySatH1);
            Write((float)fTGD1);
            Write((float)fTGD2);
            Write(byIODC);
            Write(byIODE);
            Write(ulToc, 24);
            Write((float)fAf0);
            Write((float)fAf1);
            Write((float)fAf2);
            Write((double)dSqrtA);
            Write((double)dE);
            Write((double)dOmega);
            Write((float)fDeltaN);
            Write((double)dM0);
            Write((double)dOmega0);
            Write((float)fOmegaDot);
            Write((double)dI0);
            Write((float)fIDot);
            Write((float)fCuc);
            Write((float)fCus);
            Write((float)fCrc);
            Write((float)fCrs);
            Write((float)fCic);
            Write((float)fCis);

            // Closes the record opened by base.Save. Every Save in these records calls the pair in
            // that order.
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
