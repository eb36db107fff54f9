/*
 * Serializes ionosphere model and UTC parameters as an MDB record. It writes the reference time,
 * then either a single 0 byte when the source is not valid, or a 1 byte followed by the alpha and
 * beta coefficients and the UTC terms in a fixed byte order. A1 and A0 are kept as separate bytes,
 * so their byte order on file is set by the Write calls rather than by an integer layout.
 */
using System;
using System.IO;

namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// AlrinorMdbIonosphereUTCRecord holds the ionosphere model and UTC parameters
    /// </summary>
    internal class AlrinorMdbIonosphereUTCRecord : AlrinorMdbRecord
    {
        public const int SAT_IONO_PAGE_ID_LSB = 0; // least significant bit
        public const int SAT_IONO_DATA_ID_LSB = 6; // least significant bit
        /// <summary>
        /// Covers bits 0-5 when counting from 0; the field comments count from 1.
        /// </summary>
        public const int SAT_IONO_PAGE_ID_MASK = 0x3F; // bit 1-6
        public const int SAT_IONO_DATA_ID_MASK = 0xC0; // bit 7-8

        public GNSSTime RefTime;
        public IonosphereSource eIonUtcSource;
        public sbyte byAlpha1;
        public sbyte byAlpha0;
        public byte byPageDataId;
        public sbyte byBeta0;
        public sbyte byAlpha3;
        public sbyte byAlpha2;
        public sbyte byBeta3;
        public sbyte byBeta2;
        public sbyte byBeta1;

        // A1 need to be a 24 bit integer
        public byte byA1_lsb0;
        public byte byA1_lsb1;
        public byte byA1_msb;

        // A0 has only 16, add 8 bits for consistency
        public byte byA0_lsb1;
        public byte byA0_lsb2;
        public byte byA0_msb;

        public byte byWnt;
        public byte byTot;
        public byte byA0_lsb0;
        public byte byDn;
        public byte byWnlsf;
        public sbyte byDeltaTls;
        public sbyte byDeltaTlsf;

#region AlrinorMdbRecord Members

        public override MdbRecordType Type
        {
            get { return MdbRecordType.IonosphereUTC; }
        }

#endregion

#region AlrinorMdbRecord Members

        public override void Save(Stream stm)
        {
            base.Save(stm);
            Write(RefTime.unGPSweek);
            Write(RefTime.ulGPSMilliSeconds);

            // Any value other than Valid gives a short record: the reference time plus one 0 byte.
            if (eIonUtcSource != IonosphereSource.Valid)
            {
                Write((byte)0);
            }
            else
            {
                Write((byte)1);
                // Casting sbyte to byte keeps the bit pattern in an unchecked context; for
                // example, -3 is written as 0xFD.
                Write((byte)byAlpha1);
                Write((byte)byAlpha0);
                // The two masks cover all eight bits, so the result equals byPageDataId. For
                // example, 0x85 gives 0x05 | 0x80 = 0x85.
                Write((byte)((byPageDataId & SAT_IONO_PAGE_ID_MASK) | (byPageDataId & SAT_IONO_DATA_ID_MASK)));
                Write((byte)byBeta0);
                Write((byte)byAlpha3);
                Write((byte)byAlpha2);
                Write((byte)byBeta3);
                Write((byte)byBeta2);
                Write((byte)byBeta1);
                // A1 goes out over three bytes, least significant byte first.
                Write(byA1_lsb0);
                Write(byA1_lsb1);
                Write(byA1_msb);
                Write(byA0_lsb1);
                Write(byA0_lsb2);
                Write(byA0_msb);
                Write(byWnt);
                Write(byTot);
                // The lowest A0 byte is written here, after Wnt and Tot, and not next to the other
                // three A0 bytes.
                Write(byA0_lsb0);
                Write(byDn);
                Write(byWnlsf);
                Write((byte)byDeltaTls);
                // Two zero bytes sit between DeltaTls and DeltaTlsf.
                Write((byte)0);
                Write((byte)0);
                Write((byte)byDeltaTlsf);
            }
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
