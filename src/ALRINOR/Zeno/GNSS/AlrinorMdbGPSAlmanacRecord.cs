/*
 * Emits a GPS almanac record with no payload beyond base.Save and FinalizeRecord. The class also
 * defines masks and shift amounts for packed almanac bytes.
 */
using System;
using System.IO;

namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// AlrinorMdbGPSAlmanacRecord holds the GPS almanac record
    /// </summary>
    internal class AlrinorMdbGPSAlmanacRecord : AlrinorMdbRecord
    {
        private const int MAX_PRN_GPS = 32;
        private const int MAX_PRN_GLONASS = 24;

        /// <summary>
        /// Takes the low six bits. For example, 0xC5 &amp; 0x3F gives 5, and 0xC5 &amp; 0xC0 gives
        /// 0xC0 for the two-bit data ID.
        /// </summary>
        public const int SAT_ALM_PRN_MASK = 0x003f;				// bit 5-0
        public const int SAT_ALM_DATA_ID_MASK = 0x00C0; // bit 6-7, data id

        /// <summary>
        /// Each LSB value is the shift that pairs with its mask. (b &amp; 0x1C) &gt;&gt; 2 yields
        /// 0-7; for example, b = 0x14 gives 5.
        /// </summary>
        public const int SAT_ALM_AF1_LSBS_LSB = 2; // least significant bit
        public const int SAT_ALM_AF1_LSBS_MASK = 0x001c; // bit 2-4, AF1
        /// <summary>
        /// (b &amp; 0xE0) &gt;&gt; 5 also yields 0-7; for example, b = 0xA0 gives 5.
        /// </summary>
        public const int SAT_ALM_AF0_LSBS_LSB = 5; // least significant bit
        public const int SAT_ALM_AF0_LSBS_MASK = 0x00E0; // bit 5-7, AF0

        #region AlrinorMdbRecord Members

        public override MdbRecordType Type
        {
            get { return MdbRecordType.GPSAlmanac; }
        }

        #endregion

        #region AlrinorMdbRecord Members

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
