/*
 * Serializes one occupied point into the measurement database. Save lets the base record write
 * sync, a zero length and the Point type byte, then writes every public field in declaration
 * order, and FinalizeRecord goes back and fills in the length. The byte layout comes only from the
 * order and C# types of the Write calls, so reordering fields or changing a float to a double
 * shifts everything after it. Callers fill the public fields first and then call Save once per
 * record.
 */
using System;
using System.Text;
using System.IO;

namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// Point record: an occupied point with its coordinates, accuracy, DOP and satellites.
    /// </summary>
    internal class AlrinorMdbPointRecord : AlrinorMdbRecord
    {
        /// <summary>
        /// Width passed with the point ID on every save; the ID is written as ASCII.
        /// </summary>
        private const int POINT_ID_LENGTH = 17;

        public ushort unPointContentFlag;
        public uint ulPntNum;
        public string strPntId;
        public GNSSTime ObsStartTime;
        public uint ulOccupationTime;
        public float fAntennaHeight;
        public ushort unConfidenceIndicator;
        public byte byCoordClass;
        public byte byCoordSubClass;
        public double dLat;
        public double dLon;
        public double dHeight;
        public float fM0;
        public byte byQxxValidityFlag;
        public float[] arrQ = new float[6];     // upper triangle of the 3x3 cofactor matrix
        public byte byDOPValidityFlag;
        public ushort unHDOP;
        public ushort unVDOP;
        public ushort unTDOP;
        public byte byGNSSContentFlag;
        public byte byNumUsedSats;
        public byte byNumAvailableSats;
        public byte byNumUsedGPSSats;
        public byte byNumAvailableGPSSats;
        public byte byNumUsedGlonassSats;
        public byte byNumAvailableGlonassSats;


        #region AlrinorMdbRecord Members

        public override MdbRecordType Type
        {
            get { return MdbRecordType.Point; }
        }

        public override void Save(Stream stm)
        {
            base.Save(stm);

            Write(unPointContentFlag);
            Write(ulPntNum);
            Write(strPntId, POINT_ID_LENGTH, Encoding.ASCII);
            Write(ObsStartTime.unGPSweek);
            Write(ObsStartTime.ulGPSMilliSeconds);
            Write(ulOccupationTime);
            Write(fAntennaHeight);
            Write(unConfidenceIndicator);
            Write(byCoordClass);
            Write(byCoordSubClass);
            Write(dLat);
            Write(dLon);
            Write(dHeight);
            Write(fM0);
            Write(byQxxValidityFlag);
            // Writes every element of arrQ, so the record grows or shrinks with the array's
            // length; the six-element default gives six floats.
            foreach (float fQ in arrQ)
                Write(fQ);
            Write(byDOPValidityFlag);
            Write(unHDOP);
            Write(unVDOP);
            Write(unTDOP);
            Write(byGNSSContentFlag);
            Write(byNumUsedSats);
            Write(byNumAvailableSats);
            Write(byNumUsedGPSSats);
            Write(byNumAvailableGPSSats);
            Write(byNumUsedGlonassSats);
            Write(byNumAvailableGlonassSats);
            // Must stay last: it takes the stream position as the record's end when it computes
            // the length.
            FinalizeRecord();
        }

        public override void Load(Stream stm)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion
    }
}
