/*
 * Describes one GNSS antenna: its names, its code and band type, per-band east/north/height
 * offsets and an optional table of phase center variations. Values come either from a database
 * record, whose flag bits decide which parts are read, or from SetupAntenna, which fills built-in
 * values chosen by the antenna code and, for some codes, by characters of a model string. Per-band
 * offsets live in a dictionary that SetOffsets creates on first use and fills. GetOffsets reads it
 * and yields zero offsets for any band not stored. The hash code follows the IGS name when one is
 * set.
 */
using System;
using System.Collections.Generic;
using ALRINOR.Zeno.Data;

namespace ALRINOR.Zeno.GNSS
{
    #region Class: GNSSAntenna
    internal class GNSSAntenna : IGNSSAntenna, IGNSSAntenna2
    {
        #region Member Variables
        private string m_strAntennaName = null;
        private string m_strIGSAntennaName = null;
        private string m_strAntennaSerialID = null;
        private string m_strAntennaDescription = null;
        /// <summary>
        /// Single horizontal and vertical offsets, set only by the record constructor or the
        /// property setters; SetupAntenna leaves them at 0 and stores its values per band through
        /// SetOffsets instead.
        /// </summary>
        double m_dOffsetHz = 0.0, m_dOffsetV;
        private IGNSSPhaseCenterVariations m_PhaseCenterOffsets = null;
        private GNSSAntennaCode m_eAntennaCode = 0;
        private GNSSAntennaType m_eAntennaType;
        /// <summary>
        /// Created on the first SetOffsets call and keyed only by L1, L2 or L5; a null dictionary
        /// means no offsets were stored, which GetOffsets treats the same as a missing band.
        /// </summary>
        private Dictionary<GNSSAntennaType, IGNSSAntennaOffsets> m_dicAntennaOffsets = null;
        #endregion // Member Variables

        #region Constructors
        /// <summary>
        /// Sets only the name: no offsets, no phase center table, a null IGS name and the default
        /// code and type.
        /// </summary>
        public GNSSAntenna(string strName)
        {
            m_strAntennaName = strName;
        }
        /// <summary>
        /// Passes an empty model, so for GG03, GG04 and Zeno20 the length check selects the L1-only
        /// setup.
        /// </summary>
        public GNSSAntenna(GNSSAntennaCode eAntennaCode)
        {
            SetupAntenna(eAntennaCode, "");
        }
        public GNSSAntenna(GNSSAntennaCode eAntennaCode, string strModel)
        {
            SetupAntenna(eAntennaCode, strModel);
        }
        /// <summary>
        /// Copies names, the single offsets and the code straight from the record; the per-band
        /// offsets and the phase center table are built only when the record's phase center flag
        /// has bit 0x02 set.
        /// </summary>
        public GNSSAntenna(AlrinorMdbAntennaTypeRecord mdbRecord)
        {
            m_strAntennaName = mdbRecord.strAntennaName;
            m_strIGSAntennaName = mdbRecord.strIGSAntennaName;
            m_strAntennaSerialID = mdbRecord.strAntennaSerialID;
            m_dOffsetV = mdbRecord.fOffsetV;
            m_dOffsetHz = mdbRecord.fOffsetHz;
            m_eAntennaCode = (GNSSAntennaCode)mdbRecord.byAntennaType;
            // Bit 0x01 set means L1 only and clear means L1L2; for example a flag of 0x03 gives L1
            // and 0x02 gives L1L2.
            m_eAntennaType =
                ((mdbRecord.byAntennaContentFlag & 0x01) == 0x01) ?
                GNSSAntennaType.L1 : GNSSAntennaType.L1L2;
            // vertical offset
            if ((mdbRecord.byPhaseCenterAntennaContentFlag & 0x02) == 0x02)
            {
                SetOffsets(GNSSAntennaType.L1,
                    new GNSSAntennaOffsets(mdbRecord.fL1OffsetE, mdbRecord.fL1OffsetN, mdbRecord.fL1OffsetH));
                SetOffsets(GNSSAntennaType.L2,
                    new GNSSAntennaOffsets(mdbRecord.fL2OffsetE, mdbRecord.fL2OffsetN, mdbRecord.fL2OffsetH));
            }
            // phase center corrections
            if ((mdbRecord.byPhaseCenterAntennaContentFlag & 0x02) == 0x02)
            {
                m_PhaseCenterOffsets = new GNSSAzimuthElevationDependentPCV(mdbRecord);
            }
        }
        #endregion

        /// <summary>
        /// Returns Name as it stands, so the result can be null.
        /// </summary>
        public override string ToString()
        {
            return m_strAntennaName;
        }

        /// <summary>
        /// Fills name, IGS name, band type, per-band offsets and, for some codes, a phase center
        /// table from built-in values; strModel must be non-null for the codes that read its
        /// Length, and its second character picks the band variant. An unhandled code throws before
        /// m_eAntennaCode is assigned.
        /// </summary>
        private void SetupAntenna(GNSSAntennaCode eAntennaCode, string strModel)
        {
            m_PhaseCenterOffsets = null;    // until something shows up
            switch (eAntennaCode)
            {
                // Unknown stores no offsets and leaves the type at its default, so GetOffsets
                // returns zero offsets for every band.
                case GNSSAntennaCode.Unknown:
                    m_strAntennaName = "Unknown";
                    break;
                case GNSSAntennaCode.AS05:
                    m_strAntennaName = "AS05";
                    m_strIGSAntennaName = "LEIAS05";
                    m_eAntennaType = GNSSAntennaType.L1;
                    SetOffsets(GNSSAntennaType.L1, new GNSSAntennaOffsets(0, 0, 0.0648));
                    break;
                case GNSSAntennaCode.AS10:
                    m_strAntennaName = "AS10";
                    m_strIGSAntennaName = "LEIAS10";
                    m_eAntennaType = (strModel.Length < 2 || strModel[1] == '1') ?
                        GNSSAntennaType.L1 : GNSSAntennaType.L1L2;
                    m_eAntennaType = GNSSAntennaType.L1L2;
                    SetOffsets(GNSSAntennaType.L1, new GNSSAntennaOffsets(0, 0, 0.0585));
                    SetOffsets(GNSSAntennaType.L2, new GNSSAntennaOffsets(0, 0, 0.0555));
                    #region Additional info
                    // phase center offsets
                    GNSSAzimuthElevationDependentPCV phaseCenterOffsets = new GNSSAzimuthElevationDependentPCV();
                    // Nineteen corrections at an elevation interval of 5 span 0 to 90 in steps of
                    // 5 (18 × 5 = 90), which matches the 19-entry check in
                    // GetNGSStandardCorrections.
                    phaseCenterOffsets.AzimuthInterval = 360;
                    phaseCenterOffsets.ElevationInterval = 5;
                    phaseCenterOffsets.SetCorrections(GNSSAntennaType.L1, new List<double>(new double[] {
                               0.0,  0.3,  1.2,  2.6,  4.3,  6.2,  8.2, 10.1, 11.8, 13.3,
                              14.3, 15.1, 15.4, 15.3, 14.8, 13.6, 11.8,  9.3,  6.1
                            }));
                    phaseCenterOffsets.SetCorrections(GNSSAntennaType.L2, new List<double>(new double[] {
                               0.0,  0.1,  0.5,  1.1,  1.9,  2.9,  3.9,  5.0,  6.0,  6.9,
                               7.6,  7.9,  8.0,  7.6,  6.7,  5.3,  3.5,  1.2, -1.3
                           }));
                    // Goes through the property, which only stores the reference in
                    // m_PhaseCenterOffsets.
                    this.PhaseCenterVariations = phaseCenterOffsets;
                    #endregion
                    break;
                case GNSSAntennaCode.GS0506:
                    m_strAntennaName = "GS05/06";
                    m_strIGSAntennaName = "LEIGS05_06";
                    m_eAntennaType = GNSSAntennaType.L1;
                    SetOffsets(GNSSAntennaType.L1, new GNSSAntennaOffsets(0, 0, 0));
                    break;
                case GNSSAntennaCode.GS08:
                    m_strAntennaName = "GS08";
                    m_strIGSAntennaName = "LEIGS08";
                    m_eAntennaType = GNSSAntennaType.L1L2;
                    SetOffsets(GNSSAntennaType.L1, new GNSSAntennaOffsets(0, 0, 0.0878));
                    SetOffsets(GNSSAntennaType.L2, new GNSSAntennaOffsets(0, 0, 0.085));
                    break;
                case GNSSAntennaCode.GG02plus:
                    m_strAntennaName = "GG02 plus";
                    m_strIGSAntennaName = "LEIGG02plus";
                    m_eAntennaType = GNSSAntennaType.L1L2;
                    SetOffsets(GNSSAntennaType.L1, new GNSSAntennaOffsets(0, 0, 0.0878));
                    SetOffsets(GNSSAntennaType.L2, new GNSSAntennaOffsets(0, 0, 0.085));
                    #region Additional info
                    // phase center offsets
                    phaseCenterOffsets = new GNSSAzimuthElevationDependentPCV();
                    // phaseCenterOffsets is declared in the AS10 section; a switch block is one
                    // scope, so this section reuses the name after assigning its own new instance.
                    phaseCenterOffsets.AzimuthInterval = 360;
                    phaseCenterOffsets.ElevationInterval = 5;
                    phaseCenterOffsets.SetCorrections(GNSSAntennaType.L1, new List<double>(new double[] { 
							    0.0,  0.4,  1.4,  2.8,  4.5,  6.3,  8.2, 10.0, 11.6, 13.0, 
							    14.1, 14.9, 15.3, 15.3, 14.7, 13.6, 11.9,  9.6,  6.8 
						    }));
                    phaseCenterOffsets.SetCorrections(GNSSAntennaType.L2, new List<double>(new double[] {
							    0.0,  0.1,  0.5,  1.1,  2.0,  2.9,  3.8,  4.7,  5.5,  6.2,
							    6.7,  7.2,  7.5,  7.5,  7.1,  5.9,  4.0,  1.3, -1.7
						    }));
                    this.PhaseCenterVariations = phaseCenterOffsets;
                    #endregion
                    break;
                case GNSSAntennaCode.GG03:
                case GNSSAntennaCode.GG04:
                    m_strAntennaName = (eAntennaCode == GNSSAntennaCode.GG03) ? "GG03" : "GG04";
                    m_strIGSAntennaName = "";
                    // L1-only when the model is shorter than 2 characters, or its second character
                    // is '1' for GG03 or 'S' for GG04; for example GG04 with model "GS" gives L1,
                    // and GG03 with "G1" gives L1 too.
                    if ((strModel.Length < 2 || (eAntennaCode == GNSSAntennaCode.GG03 && strModel[1] == '1') || (eAntennaCode == GNSSAntennaCode.GG04 && strModel[1] == 'S')))
                    {
                        m_eAntennaType = GNSSAntennaType.L1;
                        SetOffsets(GNSSAntennaType.L1, new GNSSAntennaOffsets(0, 0, 0.0624));
                    }
                    else
                    {
                        // Here the model has at least 2 characters: '2' or 'D' at index 1 gives
                        // L1L2, anything else gives All; for example GG03 with "G3" gives All.
                        // Both outcomes store L1 and L2 offsets and the same phase center table.
                        m_eAntennaType = (strModel[1] == '2' || strModel[1] == 'D') ?
                            GNSSAntennaType.L1L2 : GNSSAntennaType.All;
                        SetOffsets(GNSSAntennaType.L1, new GNSSAntennaOffsets(0, 0, 0.0624));
                        SetOffsets(GNSSAntennaType.L2, new GNSSAntennaOffsets(0, 0, 0.0627));
                        #region Additional info
                        // phase center offsets
                        phaseCenterOffsets = new GNSSAzimuthElevationDependentPCV();
                        phaseCenterOffsets.AzimuthInterval = 360;
                        phaseCenterOffsets.ElevationInterval = 5;
                        phaseCenterOffsets.SetCorrections(GNSSAntennaType.L1, new List<double>(new double[] {
							        0.0,  0.3,  1.0,  2.1,  3.5,  5.3,  7.5,  9.7, 11.9, 13.7,
							       14.9, 15.4, 15.3, 14.7, 14.1, 13.4, 12.4, 10.3,  6.5
						        }));
                        phaseCenterOffsets.SetCorrections(GNSSAntennaType.L2, new List<double>(new double[] {
							        0.0,  0.1,  0.5,  1.0,  1.7,  2.4,  3.1,  3.8,  4.6,  5.5,
							        6.6,  7.6,  8.4,  8.6,  7.7,  5.9,  3.4,  1.1, -0.1
						        }));
                        this.PhaseCenterVariations = phaseCenterOffsets;
                        #endregion
                    }
                    break;
                case GNSSAntennaCode.Helix:
                    m_strAntennaName = "Helix";
                    m_strIGSAntennaName = "";
                    // L1L2 only when the model contains "D2S" or "G2S"; a null or empty model
                    // falls to L1, and this is the one case that tolerates a null model.
                    if (string.IsNullOrEmpty(strModel) || (strModel.IndexOf("D2S") < 0 && strModel.IndexOf("G2S") < 0))
                    {
                        m_eAntennaType = GNSSAntennaType.L1;
                        SetOffsets(GNSSAntennaType.L1, new GNSSAntennaOffsets(0, 0, 0));
                    }
                    else
                    {
                        m_eAntennaType = GNSSAntennaType.L1L2;
                        SetOffsets(GNSSAntennaType.L1, new GNSSAntennaOffsets(0, 0, 0));
                        SetOffsets(GNSSAntennaType.L2, new GNSSAntennaOffsets(0, 0, 0));
                    }
                    break;
                case GNSSAntennaCode.SF3050:
                    m_strAntennaName = "SiRFstar IV";
                    m_strIGSAntennaName = "";
                    m_eAntennaType = GNSSAntennaType.L1;
                    SetOffsets(GNSSAntennaType.L1, new GNSSAntennaOffsets(0, 0, 0));
                    break;
                case GNSSAntennaCode.Zeno20:
                    m_strAntennaName = "Zeno 20";
                    m_strIGSAntennaName = "";
                    // A model shorter than 2 characters or with '1' at index 1 gives L1; any other
                    // second character gives L1L2, with the same 0.045 height for both bands.
                    if (strModel.Length < 2 || strModel[1] == '1')
                    {
                        m_eAntennaType = GNSSAntennaType.L1;
                        SetOffsets(GNSSAntennaType.L1, new GNSSAntennaOffsets(0, 0, 0.045));
                    }
                    else
                    {
                        m_eAntennaType = GNSSAntennaType.L1L2;
                        SetOffsets(GNSSAntennaType.L1, new GNSSAntennaOffsets(0, 0, 0.045));
                        SetOffsets(GNSSAntennaType.L2, new GNSSAntennaOffsets(0, 0, 0.045));
                    }
                    break;
                case GNSSAntennaCode.GGA20:
                case GNSSAntennaCode.GGA20M:
                case GNSSAntennaCode.GGA21:
                case GNSSAntennaCode.eRTK_42_1_INTICO_V3:
                    // These four codes share one setup: the name is the enum member's own name and
                    // every offset is zero.
                    m_strAntennaName = eAntennaCode.ToString();
                    m_strIGSAntennaName = "";
                    m_eAntennaType = GNSSAntennaType.L1L2;
                    SetOffsets(GNSSAntennaType.L1, new GNSSAntennaOffsets(0, 0, 0));
                    SetOffsets(GNSSAntennaType.L2, new GNSSAntennaOffsets(0, 0, 0));
                    break;
                // Any other code throws, so construction from that code fails.
                default:
                    throw new Exception("Unknown antenna");
            }
            m_eAntennaCode = eAntennaCode;
        }


        /// <summary>
        /// For example two AS10 antennas both hash as "LEIAS10", whatever their serial IDs.
        /// </summary>
        public override int GetHashCode()
        {
            // using the igs name as an antenna identifier
            if (!string.IsNullOrEmpty(m_strIGSAntennaName))
                return m_strIGSAntennaName.GetHashCode();
            // With no IGS name (GG03, GG04, Helix, SF3050, Zeno20, GGA2x, Unknown) the hash falls back to
            // the default object hash. Two such antennas then differ even with equal fields.
            return base.GetHashCode();
        }

        #region Properties
        public string Name
        {
            get { return m_strAntennaName; }
            set { m_strAntennaName = value; }
        }
        public string IGSName
        {
            get { return m_strIGSAntennaName; }
            set { m_strIGSAntennaName = value; }
        }
        public string Description
        {
            get { return m_strAntennaDescription; }
            set { m_strAntennaDescription = value; }
        }
        public GNSSAntennaCode Code
        {
            get { return m_eAntennaCode; }
            set { m_eAntennaCode = value; }
        }
        /// <summary>
        /// Changing Type does not touch the per-band offsets already stored.
        /// </summary>
        public GNSSAntennaType Type
        {
            get { return m_eAntennaType; }
            set { m_eAntennaType = value; }
        }
        public double OffsetHz
        {
            get { return m_dOffsetHz; }
            set { m_dOffsetHz = value; }
        }
        public double OffsetV
        {
            get { return m_dOffsetV; }
            set { m_dOffsetV = value; }
        }
        #endregion // Properties

        #region IGNSSAntenna
        /// <summary>
        /// Stores under one band only, tested in the order L1, L2, L5: a type that includes the L1
        /// bit is stored under L1 even if it has other bits. Dictionary.Add throws on a band
        /// already present, so each band can be set once per antenna; a type with none of the three
        /// bits throws.
        /// </summary>
        public void SetOffsets(GNSSAntennaType Type, IGNSSAntennaOffsets Offsets)
        {
            if (m_dicAntennaOffsets == null)
                m_dicAntennaOffsets = new Dictionary<GNSSAntennaType, IGNSSAntennaOffsets>();
            if ((Type & GNSSAntennaType.L1) == GNSSAntennaType.L1)
                m_dicAntennaOffsets.Add(GNSSAntennaType.L1, Offsets);
            else if ((Type & GNSSAntennaType.L2) == GNSSAntennaType.L2)
                m_dicAntennaOffsets.Add(GNSSAntennaType.L2, Offsets);
            else if ((Type & GNSSAntennaType.L5) == GNSSAntennaType.L5)
                m_dicAntennaOffsets.Add(GNSSAntennaType.L5, Offsets);
            else
                throw new Exception("Invalid antenna type");
        }
        /// <summary>
        /// Keys are only ever L1, L2 or L5, so any other value, a band not stored, or no dictionary
        /// at all yields a new offsets object with all three values at 0.
        /// </summary>
        public void GetOffsets(GNSSAntennaType Type, out IGNSSAntennaOffsets Offsets)
        {
            if (m_dicAntennaOffsets == null || !m_dicAntennaOffsets.ContainsKey(Type))
                Offsets = new GNSSAntennaOffsets();
            else
                Offsets = m_dicAntennaOffsets[Type];
        }
        /// <summary>
        /// May be null: SetupAntenna clears it and only some codes or record flags set a table.
        /// </summary>
        public IGNSSPhaseCenterVariations PhaseCenterVariations
        {
            get { return m_PhaseCenterOffsets; }
            set { m_PhaseCenterOffsets = value; }
        }
        #endregion // IGNSSAntenna
    }
    #endregion // Class: GNSSAntenna
}
