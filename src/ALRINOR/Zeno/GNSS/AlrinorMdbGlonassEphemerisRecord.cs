using System;
using ALRINOR.Zeno.GNSS.Utilities;
using System.IO;

namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// AlrinorMdbGlonassEphemerisRecord holds the Glonass satellite ephemeris record 
    /// </summary>
    internal class AlrinorMdbGlonassEphemerisRecord : AlrinorMdbRecord
    {
        public byte bySlotNumber;       //record[0]

        public GNSSTime Time;           //record[1]

        public sbyte sbyFreqNumber;	    //record[2]
        public byte bySatelliteType;	//record[3]
        public ushort unReferenceWeek;	//record[4]
        public uint ulReferenceTime;	//record[5]
        public int lGPSGlonassTimeOffset;	//record[6] this is divided by 0.02 the original value is: GPS Glonass Time Offset (Tau c) in [s]

        public uint ulIssue;		//record[7]
        public uint ulHealth;		//record[8]

        //satellite position
        public double dPosX;		//record[9]
        public double dPosY;		//record[10]
        public double dPosZ;

        //Glonass velocity
        public double dVelX;		//record[12]
        public double dVelY;
        public double dVelZ;

        public double dLSAccuracyX;	//record[15]
        public double dLSAccuracyY;
        public double dLSAccuracyZ;	//extracted from record[18] & 0xFFFF0000 >> 16

        public double dTau;			//bias
        public double dDeltaTau;
        public double dFreqCorrectionGamma;
        public uint ulTimeOfFrameStart;	//record[19]

        //Additional parameters for GLONASS satellite type n-m
        public uint ulAgeOfData;//record[20]
        public uint ulFlags;	//record[21]; will be only set if 0 < GPSWeek

        public ushort unDateNumber;	  //record[22] & 0x0000FFFF
        public uint ulTechParameter;	//record[22] & 0xFFFF0000
        public uint ulUserRange;		//record[23]; will be only set if Bit 3 of the Flags indicates the Technical parameter.

        #region AlrinorMdbRecord Members

        public override MdbRecordType Type
        {
            get { return MdbRecordType.GlonassEphemeris; }
        }

        #endregion

        #region AlrinorMdbRecord Members

        /// <summary>
        /// The write order is the file layout and differs from the field declaration order.
        /// lGPSGlonassTimeOffset is written as a raw int, with no scaling applied in this method.
        /// </summary>
        public override void Save(Stream stm)
        {
            base.Save(stm);

            //The PC software writes always a GPS order 1
            Write((byte)1);			
            Write(bySlotNumber);	//1. Only one Glonass constellation will be used and only the slot number makes the difference between satellites.
            Write(Time.unGPSweek);	//2. GPS Time when ephemeris was received	
            Write(Time.ulGPSMilliSeconds);
            // sbyFreqNumber is signed, so negative frequency channels are written in two's
            // complement.
            Write(sbyFreqNumber);	//3. This value is splitted into four bytes mode, slot, frequency and sat type

            Write(bySatelliteType);
            Write(unReferenceWeek);
            Write(ulReferenceTime);
            Write(lGPSGlonassTimeOffset);
            Write(ulIssue);		//4. This value is splitted into four bytes: ULA[1], health flag[1], issue in days[2]

            Write(ulHealth);

            Write((double)dPosX);  //5. A,B,C byte
            Write((double)dPosY);  //6. D,E,F byte
            Write((double)dPosZ);  //7. G,H,I byte

            Write((double)dVelX);  //8. J,K,L byte
            Write((double)dVelY);  //9. M,N,O byte
            Write((double)dVelZ);  //10 P,Q,R byte

            Write((double)dLSAccuracyX);   //11. S,T,U byte
            Write((double)dLSAccuracyY);   //12. V,W,X byte
            Write((double)dLSAccuracyZ);   //13. Y,Z byte and Unknown give back from Alrinor: high(ula & 0xfcU) + T1b indication (bather flag)

            Write((double)dTau);   //14. 
            Write((double)dDeltaTau);       //15.
            Write((double)dFreqCorrectionGamma);       //16. 
            Write(ulTimeOfFrameStart);      //17. Time of Frame start, seconds from beginning of Glonass day

            Write(ulAgeOfData);	// satellite version
            Write(ulFlags);

            // Only bit 0 of bySatelliteType is tested. When it is set, 10 extra bytes are appended
            // (a ushort and two uints), so the record length depends on the satellite type.
            if ((bySatelliteType & 0x01) == 1) //Additional parameters for GLONASS satellite type n-m
            {
                Write(unDateNumber);
                Write(ulTechParameter);
                Write(ulUserRange);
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
