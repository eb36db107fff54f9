/*
 * Serializes one Galileo ephemeris as an MDB record. After base.Save it writes the receive time,
 * the satellite block, and the orbit and harmonic terms. It then writes two clock blocks, one for
 * each frequency pair, E5a/E1 and E5b/E1, and closes with FinalizeRecord. The write order is the
 * layout on file, so moving any Write changes how every later byte is read.
 */
using System;
using ALRINOR.Zeno.GNSS.Utilities;
using System.IO;

namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// AlrinorMdbGalileoEphemerisRecord holds the Galileo satellite ephemeris record 
    /// </summary>
    internal class AlrinorMdbGalileoEphemerisRecord : AlrinorMdbRecord
    {
        /// <summary>
        /// Receive time of the ephemeris, written as week then milliseconds before any satellite
        /// data.
        /// </summary>
        public GNSSTime Time;

        //satellite info
        public byte bySVID0;   //record[0]
        public ushort unGPSweek; //record[1], set to 0 for GPS

        public uint ulTOW; //record[2]
        public byte bySVID1; //record[3]

        public ushort unIODNav; //record[4]

        public double dM0;      //record[5]
        public float fDeltaN;   //record[6]
        public double dE;       //record[7]
        public double dSqrtA;   //record[8]
        public double dOmega0;   //record[9]
        public double dI0;      //record[10]
        public double dOmega;   //record[11]
        /// <summary>
        /// Held and written as a double here, while the BDS record writes its OmegaDot as a float.
        /// </summary>
        public double dOmegaDot;//record[12] (Re-ordered!)
        public float fIDot;     //record[13]
        public float fCuc;      //record[14] (Re-ordered!)
        public float fCus;      //record[15] (Re-ordered!)
        public float fCrc;      //record[16] (Re-ordered!)
        public float fCrs;      //record[17] (Re-ordered!)
        public float fCic;      //record[18]
        public float fCis;      //record[19]
        public uint ulToe;      //record[20]

        public float fBGD_E5a_E1;         //record[21]
        public byte bySISA;              //record[22]
        public byte byDataReeptionFlag;        //record[23]
        public byte byFNavHealthStatus;        //record[24]
        public byte byINavHealthStatus;        //record[25]
        public uint ulT0c_E5a_E1;        //record[26]

        //clock model parameters
        public double dAf0_E5a_E1;       //record[27]
        public float fAf1_E5a_E1;       //record[28]
        public float fAf2_E5a_E1;       //record[29]

        public float fBGD_E5b_E1;         //record[30]
        public uint ulT0c_E5b_E1;        //record[31]

        //clock model parameters
        public double dAf0_E5b_E1;       //record[32]
        public float fAf1_E5b_E1;       //record[33]
        public float fAf2_E5b_E1;       //record[34]

        #region AlrinorMdbRecord Members

        public override MdbRecordType Type
        {
            get { return MdbRecordType.GalileoEphemeris; }
        }

        #endregion

        #region AlrinorMdbRecord Members

        /// <summary>
        /// Places the payload between base.Save and FinalizeRecord. The order follows the record[]
        /// notes on the fields.
        /// </summary>
        public override void Save(Stream stm)
        {
            base.Save(stm);

            // GPS Time when ephemeris was received
            Write(Time.unGPSweek);
            Write(Time.ulGPSMilliSeconds);

            Write(bySVID0);
            // Constant 1 written between the first satellite ID and the week.
            Write((byte)1); //Unknown

            Write(unGPSweek);
            // Time of week is written with a width of 24, as are Toe and both clock reference
            // times below.
            Write(ulTOW, 24);
            Write(bySVID1);

            Write(unIODNav);

            Write((double)dM0);
            Write((float)fDeltaN);
            Write((double)dE);
            Write((double)dSqrtA);
            Write((double)dOmega0);
            Write((double)dI0);
            Write((double)dOmega);
            Write((double)dOmegaDot);// (Re-ordered!)
            Write((float)fIDot);
            Write((float)fCuc); // (Re-ordered!)
            Write((float)fCus);
            Write((float)fCrc);
            Write((float)fCrs);
            Write((float)fCic);
            Write((float)fCis);
            Write(ulToe, 24);

            // First clock block, for E5a/E1. It holds the group delay, SISA, reception flag and
            // two health bytes, then the reference time, af0 as a double, af1 and af2.
            Write((float)fBGD_E5a_E1);
            Write(bySISA);
            Write(byDataReeptionFlag);
            Write(byFNavHealthStatus);
            Write(byINavHealthStatus);
            Write(ulT0c_E5a_E1, 24);

            //clock model parameters
            Write((double)dAf0_E5a_E1);
            Write((float)fAf1_E5a_E1);
            Write((float)fAf2_E5a_E1);

            // The second block repeats the clock layout for E5b/E1. It has no SISA, reception flag
            // or health bytes, which appear only once, above.
            Write((float)fBGD_E5b_E1);
            Write(ulT0c_E5b_E1, 24);

            //clock model parameters
            Write((double)dAf0_E5b_E1);
            Write((float)fAf1_E5b_E1);
            Write((float)fAf2_E5b_E1);

            // Closes the record opened by base.Save.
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
