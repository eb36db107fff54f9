/*
 * Serializes one QZSS satellite's ephemeris into the measurement database. After the base Save
 * writes sync, a placeholder length and the QZSSEphemeris type byte, the receive time and then
 * each broadcast parameter are written in declaration order, and FinalizeRecord patches the
 * length. The layout comes only from this Write sequence, so each field's C# type (byte, ushort,
 * uint, float or double) decides its width in the record.
 */
using System;
using System.IO;

namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// QZSS ephemeris record of one satellite.
    /// </summary>
    internal class AlrinorMdbQZSSEphemerisRecord : AlrinorMdbRecord
    {
        /// <summary>
        /// Written first, week before milliseconds; it is separate from the unGPSweek field, which
        /// comes later in the record.
        /// </summary>
        public GNSSTime Time;

        public byte byPRN;
        public uint ulTOW;
        public byte byHealth;
        public byte byIOD1;
        public byte byIOD2;
        public ushort unGPSweek;
        public ushort unZweek;
        public uint ulToe;
        public double dA;
        public float fDeltaN;
        public double dM0;
        public double dE;
        public double dOmega;
        public float fCuc;
        public float fCus;
        public float fCrc;
        public float fCrs;
        public float fCic;
        public float fCis;
        public double dI0;
        public float fIDot;
        public double dOmega0;
        public double dOmegaDot;
        public ushort unIODC;
        public uint ulToc;
        public float fTgd;
        public float fAf0;
        public float fAf1;
        public float fAf2;
        public byte byAS;
        public double dN;
        public byte byURA;
        public byte byFitInterval;


        #region AlrinorMdbRecord Members

        public override MdbRecordType Type
        {
            get { return MdbRecordType.QZSSEphemeris; }
        }

        public override void Save(Stream stm)
        {
            // Has to come first: it records the start offset that FinalizeRecord later seeks back
            // to.
            base.Save(stm);

            // GPS Time when ephemeris was received
            Write(Time.unGPSweek);
            Write(Time.ulGPSMilliSeconds);
            Write(byPRN);
            Write(ulTOW);
            Write(byHealth);
            Write(byIOD1);
            Write(byIOD2);
            // The GPS week and unZweek go out as two separate ushorts, GPS week first.
            Write(unGPSweek);
            Write(unZweek);
            Write(ulToe);
            Write(dA);
            Write(fDeltaN);
            Write(dM0);
            Write(dE);
            Write(dOmega);
            Write(fCuc);
            Write(fCus);
            Write(fCrc);
            Write(fCrs);
            Write(fCic);
            Write(fCis);
            Write(dI0);
            Write(fIDot);
            Write(dOmega0);
            Write(dOmegaDot);
            Write(unIODC);
            Write(ulToc);
            Write(fTgd);
            Write(fAf0);
            Write(fAf1);
            Write(fAf2);
            Write(byAS);
            Write(dN);
            Write(byURA);
            Write(byFitInterval);
            // Called after the last field so that the stored length covers all of them.
            FinalizeRecord();
        }

        public override void Load(Stream stm)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion
    }
}
