/*
 * Writes the antenna height used while moving, which is given through the constructor. The record
 * holds a zero byte, the height and a one-byte vertical flag.
 */
using System;
using System.IO;

namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// AlrinorMdbMovingAntennaHeightRecord holds the antenna height while moving
    /// </summary>
    internal class AlrinorMdbMovingAntennaHeightRecord : AlrinorMdbRecord
    {
        public float fHeight;
        public bool  bVertical;

        /// <summary>
        /// Both values are fixed at construction, and Save writes them as they stand.
        /// </summary>
        public AlrinorMdbMovingAntennaHeightRecord(float fH, bool bV)
        {
            fHeight  = fH;
            bVertical = bV;
        }
        #region AlrinorMdbRecord Members

        public override MdbRecordType Type
        {
            get { return MdbRecordType.MovingAntennaHeight; }
        }

        #endregion

        #region AlrinorMdbRecord Members

        public override void Save(Stream stm)
        {
            base.Save(stm);
            Write((byte)0); //place holder
            Write((float)fHeight);
            // The flag is inverted: bVertical true writes 0, and false writes 1.
            Write((byte)(bVertical ? (byte)0 : (byte)1)); //Flag for vertical height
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
