using System;
using ALRINOR.Zeno.GNSS.Utilities;
using System.IO;

namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// AlrinorMdbGPSEphemerisRecord holds the GPS satellite ephemeris record 
    /// </summary>
    internal class AlrinorMdbGPSEphemerisRecord : AlrinorMdbRecord
    {
        public const ushort IODE_MASK = 0xff;      //record[17], byte 0 and 1
        public const ushort IODC_MASK = 0x3ff;     //record[5] & 0xFFFF0000, byte 2 and 3

        public byte byPrnID; //record[0], Byte 0  Prn id
        public SatelliteHealthType eSatelliteHealth; //record[1], Byte 1-3 satellite health

        public ushort unGPSweek; //record[2]

        //record[3] & 0xFFFFFF
        public ushort unUserRangeAccuracy;  //record[3], Byte 0 User Range Accuracy
        public ushort unAntiSpoofingFlag;   //record[3], Byte 1 Anti Spoofing Flag
        public ushort unAlertFlag;          //record[3], Byte 2 Alert Flag

        public SVConfiguration eSVConfig; //record[4], Byte 0 Sv Configuration
        public P2CodeType eL2Code;       //record[4], Byte 1 L2 Code
        public P2DataFlag eL2PCode;       //record[4], Byte 2 L2 P Data Flag

        public ushort unIssueOfDataClock;  //record[5] & 0x0000FFFF

        public float fTgd;              //record[7]

        // satellite orbit
        public double dM0;      //record[8]
        public float fDeltaN;   //record[9]
        public double dE;       //record[10]
        public double dSqrtA;   //record[11]
        public double dOmega0;   //record[13]
        public double dInclinationAngle;      //record[14]
        public double dArgumentPerigee;   //record[15]
        public float fOmegaDot; //record[16]
        public float fRateOfInclinationAngle;//record[17]
        public float fCuc;      //record[18] lowest byte
        public float fCus;      //record[18] lowest byte
        public float fCrc;      //record[18] lowest byte
        public float fCrs;      //record[18] lowest byte
        public float fCic;      //record[19], lowest byte
        public float fCis;      //record[20], lowest byte
        public uint ulToe;      //record[21]
        public uint ulToc;      //record[22]

        //clock model parameters
        public float fAf0;      //record[23]
        public float fAf1;      //record[24]
        public float fAf2;      //record[25]

        #region AlrinorMdbRecord Members

        public override MdbRecordType Type
        {
            get { return MdbRecordType.GPSEphemeris; }
        }

        /// <summary>
        /// The write order here is the file layout. The numbered comments on the writes are not
        /// sequential and do not match the record[] indexes on the fields.
        /// </summary>
        public override void Save(Stream stm)
        {
            base.Save(stm);

            //The PC software writes always a GPS order 1
            Write((byte)1);			

            Write(byPrnID);		//1. Only one GPS constellation will be used and only the Prn id makes the difference between satellites. The first four bytes are initialized to be completely compatible with the Alrinor PC software. The third byte should have value 1 to signalize that this is a new Alrinor MDB .

            // The enum fields are cast to ushort, so each takes 2 bytes regardless of the enum's
            // underlying type.
            Write((ushort)eSatelliteHealth);
            Write(unGPSweek);

            // The accuracy and flag fields are written as separate ushorts, 6 bytes in all, not
            // packed into a single word.
            Write(unUserRangeAccuracy);
            Write(unAntiSpoofingFlag);
            Write(unAlertFlag); 
         
            Write((ushort)eSVConfig);
            Write((ushort)eL2Code);
            Write((ushort)eL2PCode);  //8. bytol, byte 3 unknown

            Write(unIssueOfDataClock);

            Write((float)fTgd); //5. This value is divided by 0.02

            Write((double)dM0); //6.
            Write((float)fDeltaN);  //7. This value is devided by PI and divided by 0.00001 and will be send back in rad/s
            Write((double)dE);  //8.
            Write((double)dSqrtA);  //9. This value is devided by 0.0625
            Write((double)dOmega0);  //10. This value is devided by PI
            Write((double)dInclinationAngle); //11. This value is devided by PI
            Write((double)dArgumentPerigee); // 12. This value is devided by PI
            Write((float)fOmegaDot); //10. This value is divided by PI and devided by 0.00000000001 and will be send back in rad/s
            Write((float)fRateOfInclinationAngle);// 14. This value is divided by PI and devided by 0.00000000001 and will be send back in rad/s
            Write((float)fCuc);  //Cuc
            Write((float)fCus); //Cus
            Write((float)fCrc); //Crc
            Write((float)fCrs); //Crs
            Write((float)fCic); //Cic
            Write((float)fCis); // Cis
            // ulToe and ulToc are written here as full 32-bit values, not 24-bit as in the BDS and
            // Galileo records.
            Write(ulToe); //15. GPS ephemeris TOE in Sec of week
            Write(ulToc); //16. GPS ephemeris TOC in Sec of week
            Write((float)fAf0);  //17. devided by 0.00000000001
            Write((float)fAf1); //18. devided by 0.00000000000000001
            Write((float)fAf2); //19. devided by 0.000000000000000000000001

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
