/*
 * Reads and writes an antenna description record on a stream, on top of the base record's own Save
 * and Load. Save writes a content flag, fixed-length strings, type bytes and two float offsets,
 * and clears bit 0x02 of the flag because it writes no phase-center block. Load reads the same
 * sequence. Only when bit 0x02 is set does it then read per-frequency phase-center offsets and a
 * correction map. The field order in both methods must therefore stay in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ALRINOR.Zeno.GNSS;
using System.IO;

namespace ALRINOR.Zeno.Data
{
  internal class AlrinorMdbAntennaTypeRecord : AlrinorMdbRecord
  {
    /// <summary>
    /// These are fixed byte widths for the string Write and Read calls. The name also uses a
    /// different encoding, so changing any width shifts every later field.
    /// </summary>
    const int       ANTENNA_NAME_LENGTH  = 31;
    const int       IGS_ANTENNA_NAME_LENGTH  = 32;
    const int       ANTENNA_SERIAL_ID_LENGTH  = 32;
    public byte     byCreator = 1;
    public byte     byAntennaType = 90;
    public string   strAntennaName;
    public string   strIGSAntennaName;
    public string   strAntennaSerialID;
    public byte     bySetupID;
    public byte     byAntennaContentFlag = 1;
    public float    fOffsetV;
    public float    fOffsetHz;


    public float	  fL1OffsetE;			// all offset are in meters
    public float    fL1OffsetN;			// offset describes from antenna reference point (ARP) to phase center of antenna
    public float    fL1OffsetH;			// all offsets are in meters in Horizontal (X,Y,H) and Local (E,N,H) coordinate systems, oriented by North
    public float    fL2OffsetE;			// Local coordinate system: X to East, Y to North, Z into height
    public float    fL2OffsetN;			// Horizontal coordinate system: X trans-to North (to West), Y to North, Z into height
    public float    fL2OffsetH;

    public byte     byPhaseCenterAntennaContentFlag;
    public short    nAzimuthInterval;
    public short    nElevationInterval;
    public List<double> lstL1Corrections;
    public List<double> lstL2Corrections;

    #region AlrinorMdbRecord implementation
    public override MdbRecordType Type
    {
      get
      {
        return MdbRecordType.AntennaType;
      }
    }

    public override void Save(  Stream stm)
    {
      base.Save( stm);
      Write((byte)(byAntennaContentFlag & ~0x02));
      Write(strAntennaName, ANTENNA_NAME_LENGTH, Encoding.Unicode);
      Write(strAntennaSerialID, ANTENNA_SERIAL_ID_LENGTH, Encoding.ASCII);
      Write(byAntennaType);
      Write(strIGSAntennaName, IGS_ANTENNA_NAME_LENGTH, Encoding.ASCII);
      Write(bySetupID);
      Write(byCreator);
      Write((float)fOffsetV);
      Write((float)fOffsetHz);
      FinalizeRecord();
    }

    public override void Load(  Stream stm)
    {
      base.Load( stm);
      Read(out byAntennaContentFlag);
      Read(out strAntennaName, ANTENNA_NAME_LENGTH, Encoding.Unicode);
      Read(out strAntennaSerialID, ANTENNA_SERIAL_ID_LENGTH, Encoding.ASCII);
      Read(out byAntennaType);
      Read(out strIGSAntennaName, IGS_ANTENNA_NAME_LENGTH, Encoding.ASCII);
      Read(out bySetupID);
      Read(out byCreator);
      Read(out fOffsetV);
      Read(out fOffsetHz);

      //init L1 and L2 offsets
      fL1OffsetE = fL1OffsetN = fL1OffsetH = 0;
      fL2OffsetE = fL2OffsetN = fL2OffsetH = 0;
      //and also the coprrection maps 
      lstL1Corrections = new List<double>();
      lstL2Corrections = new List<double>();



      if ( (byAntennaContentFlag & 0x02) == 0x02)
      {
        Read(out byPhaseCenterAntennaContentFlag);
        if ((byPhaseCenterAntennaContentFlag & 0x01) == 0x01)
        {
          // The stored order is L1 height, L2 height, L1 east/north, then L2 east/north, which
          // differs from the field declaration order.
          Read(out fL1OffsetH);
          Read(out fL2OffsetH);
          Read(out fL1OffsetE);
          Read(out fL1OffsetN);
          Read(out fL2OffsetE);
          Read(out fL2OffsetN);
        }
        if ((byPhaseCenterAntennaContentFlag & 0x02) == 0x02)
        {
          Read(out nAzimuthInterval);
          Read(out nElevationInterval);
          short nCorrectionMapLength;
          // This is the number of map entries; zero or a negative count leaves both lists empty.
          Read(out nCorrectionMapLength);

          for (int i = 0; i < nCorrectionMapLength; i++)
          {
            short nCorrection;
            Read(out nCorrection);
            // The value is stored as a short in tenths, so a stored 25 becomes 2.5.
            lstL1Corrections.Add(nCorrection / 10.0);
            // With bit 0x01 of the antenna content flag set, each entry holds only an L1 value.
            // For example, a length of 3 reads 3 shorts, gives 3 L1 values and leaves L2 empty;
            // with the bit clear it reads 6 shorts, alternating L1 and L2.
            if ((byAntennaContentFlag & 0x01) == 0)
            {
              Read(out nCorrection);
              lstL2Corrections.Add(nCorrection / 10.0);
            }
          }
        }
      }
    }
    #endregion
  }
}
