/*
 * Writes Glonass almanac data as a run of MDB records, one for each AlmanacInfo entry in
 * arrAlmanac. Each entry opens its own record with base.Save and closes it with FinalizeRecord, so
 * N entries give N records on the stream. Bit 0 of an entry's content flag decides whether its
 * record carries only the time and slot or the full orbit set as well.
 */
using System;
using ALRINOR.Zeno.GNSS.Utilities;
using System.IO;

namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// AlrinorMdbGlonassAlmanacRecord holds the Glonass almanac records,
    /// one record per almanac entry
    /// </summary>
    internal class AlrinorMdbGlonassAlmanacRecord : AlrinorMdbRecord
    {
        /// <summary>
        /// One almanac entry. It is a value type, so the foreach in Save works on copies.
        /// </summary>
        public struct AlmanacInfo
        {
            /// <summary>
            /// When bit 0 is set, the satellite and orbit fields after bySlotNumber are written.
            /// Other bits are written as they are but not tested.
            /// </summary>
            public byte byContentFlag;

            public GNSSTime ObsTime;	// 5

            public byte bySlotNumber;

            // for glonass satellites
            public byte byTransSlot;
            public byte byFrequencyNumber;
            public ushort unGPSRefWeek;			 // 3

            public uint ulGPSRefTime;
            public ushort unNA;
            public byte bySatType;
            public uint unHealth;

            public double dTLambdaN;			 // 12
            public double dLambdaN;
            public double dDeltaI;
            public double dEcc;
            public double dArgPerigee;
            public double dDeltaT;
            public double dDeltaTD;
            public double dTau;
        }

        #region AlrinorMdbGlonassAlmanacRecord DataMembers
        /// <summary>
        /// A null or empty array writes nothing at all, not even an empty record.
        /// </summary>
        public AlmanacInfo[] arrAlmanac;

        #endregion

        #region AlrinorMdbRecord Members

        public override MdbRecordType Type
        {
            get { return MdbRecordType.GlonassAlmanac; }
        }

        #endregion

        #region AlrinorMdbRecord Members

        public override void Save(Stream stm)
        {
            if (arrAlmanac == null)
            {
                return;
            }

            // Each iteration writes a complete record. base.Save comes first for each entry, so
            // each record gets its own opening.
            foreach (AlmanacInfo info in arrAlmanac)
            {
              base.Save(stm);
              Write(info.byContentFlag);
              Write(info.ObsTime.unGPSweek);
              Write(info.ObsTime.ulGPSMilliSeconds);
              Write(info.bySlotNumber);

              // Example: flag 0x02 gives 0x02 & 0x01 = 0, so the record holds only the flag, time
              // and slot. Flag 0x03 adds the fifteen fields below.
              if ((info.byContentFlag & 0x01) != 0)
              {
                  Write(info.byTransSlot);
                  Write(info.byFrequencyNumber);
                  Write(info.unGPSRefWeek);
                  Write(info.ulGPSRefTime);
                  Write(info.unNA);
                  Write(info.bySatType);
                  Write(info.unHealth);

                  Write((double)info.dTLambdaN);
                  Write((double)info.dLambdaN);
                  Write((double)info.dDeltaI);
                  Write((double)info.dEcc);
                  Write((double)info.dArgPerigee);
                  Write((double)info.dDeltaT);
                  Write((double)info.dDeltaTD);
                  Write((double)info.dTau);
              }
              // Closes this entry's record inside the loop, before the next entry opens one.
              FinalizeRecord();
            }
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
