using System.Globalization;

namespace ALRINOR.Zeno.Measuring.CableDetectors
{
    // Parser to deserialize all the different messages.
    // Inspired by the CableDetectorParser code
    public class RadioDetectionCommandBase
    {
        /// <summary>
        /// The message is split on commas. A first field starting with "$" means ASCII 1 or 2, told
        /// apart only by the third field: version "1" gives Format1Version1, anything else
        /// Format2Version3. Every other message goes to Format3Version2. A "$" message with fewer
        /// than three fields throws IndexOutOfRangeException. Example: "$,9,1,…" selects
        /// Format1Version1.
        /// </summary>
        public static RadioDetectionCommandBase GenerateAppropriateObject(string message)
        {
            var dataArray = message.Split(',');
            if (dataArray[0].StartsWith("$"))
            {
                if (dataArray[2].Equals("1"))
                {
                    return new RadioDetectionCommandFormat1Version1(dataArray);
                }
                else
                {
                    return new RadioDetectionCommandFormat2Version3(dataArray);
                }
            }
            else
            {
                return new RadioDetectionCommandFormat3Version2(dataArray);
            }
        }

        #region Common

        /// <summary>
        /// Properties without ReadingDefinitionAttribute, such as LGM and every D and G group field
        /// below, are parsed and validated but never become readings or capabilities.
        /// </summary>
        public string LGM { get; set; } // line depth accuracy indication 0 – 4

        /// <summary>
        /// Friendly names are the keys that link properties to reading definitions and to the
        /// current-values dictionary, so they must be unique across this class and each derived
        /// class.
        /// </summary>
        [ReadingDefinitionAttribute("Marker Type")]
        public string MT { get; set; } // marker type A-D A- sle, small marker, B - light small, C - medium goes lighter with signal, D - large

        [ReadingDefinitionAttribute("Marker Depth")]
        public string MD { get; set; } // depths 00 – 10; makes no sense here

        [ReadingDefinitionAttribute("Marker Signal")]
        public string MS { get; set; } // marker signal strength, makes sense

        [ReadingDefinitionAttribute("Marker Gain")]
        public string MG { get; set; } // Marker Gain 01 – 05

        // RD8000 locator result (d)
        public int RD { get; set; } // maximum depth that the RD8000 wants to display
        public int RM { get; set; } // Depth Multiplier, probably no need for this directly

        // to get the actual value
        public int RY { get; set; } // Unity 0:meters 2:feet 3:inches

        public float RT { get; set; } // depth as text xx.x. This requires conversion most likely
        public int RU { get; set; } // depth unit, R:meters, U:feet

        // Genny20 locator result (G – Additional fault find and database information)
        public int GD { get; set; } // Maximum Depth in decimetres

        public int GM { get; set; } // Maximum depth multiplier

        // to get the actual value
        public int GY { get; set; } // Unity 0:meters 2:feet 3:inches

        public float GT { get; set; } // Depth in meters
        public float LA { get; set; } // Latitude in degrees
        public float LG { get; set; } // Longitude in degrees
        public int GF { get; set; } // Fault find signal strength indicator (0 to 38)
        public int GN { get; set; } // Fault find noise level indicator (0 to 5)
        public float HD { get; set; } // Horizontal distance from locate point to marker or search coil in meters
        public float GA { get; set; } // GPS altitude
        public int GAU { get; set; } // GPS altitude resolution indicator, 0 for "decimetre". No point in checking.
        public float GG { get; set; } // GPS geoid
        public int GGU { get; set; } // GPS geoid resolution indicator, 0 for "decimetre". No point in checking.
        public int GDT { get; set; } // Depth Type 0:actual 1:minimum 2:maximum
        public int GDI { get; set; } // Depth estimation mode 0:normal 1:fault find
        public int GI { get; set; } // Current indicator

        #endregion Common
    }

    // v$,FORMAT,V,I,SOURCE,FREQ,LOGID,LOCDATA,F1,F2,F3,F4,F5,F6,[LGM,MT,MD,MS,MG],[D],[G]
    // UsbGeneratorBlue_Firmware_V1.01-07_Reader_11.doc
    public class RadioDetectionCommandFormat1Version1 : RadioDetectionCommandBase
    {
        /// <summary>
        /// Fields are read by fixed position, so a frame needs at least 40 fields. Fewer fields, or
        /// an empty or non-numeric value in a numeric slot, throws, and ProcessReading then drops
        /// the whole frame.
        /// </summary>
        public RadioDetectionCommandFormat1Version1(string[] split)
        {
            ProductFamily = split[0]; // v$
            // Format is stored as sent and not checked; class selection looked only at the first
            // and third fields.
            Format = int.Parse(split[1]); // 1 = ASCII 1, the format index from RadioDetectionFrameFormat
            Version = int.Parse(split[2]); // Message frame format version, 1 for AsciiVersion1
            Index = int.Parse(split[3]); // File index in PLG8000
            Mode = split[4]; // Distinguishing between active Cable or Pipe location mode
            Frequency = float.Parse(split[5], CultureInfo.InvariantCulture); // Locator Frequency
            LogId = split[6]; // Locator Alpha Numeric Display Characters
            LocData = split[7]; // Additional Locator Data
            // Reserved Fields 1-6
            F1 = float.Parse(split[8], CultureInfo.InvariantCulture);
            F2 = float.Parse(split[9], CultureInfo.InvariantCulture);
            F3 = float.Parse(split[10], CultureInfo.InvariantCulture);
            F4 = float.Parse(split[11], CultureInfo.InvariantCulture);
            F5 = float.Parse(split[12], CultureInfo.InvariantCulture);
            F6 = float.Parse(split[13], CultureInfo.InvariantCulture);
            LGM = split[14];
            MT = split[15];
            MD = split[16];
            MS = split[17];
            MG = split[18];
            RD = int.Parse(split[19]);
            RM = int.Parse(split[20]);
            RY = int.Parse(split[21]);
            RT = float.Parse(split[22], CultureInfo.InvariantCulture);
            RU = int.Parse(split[23]);
            GD = int.Parse(split[24]);
            GM = int.Parse(split[25]);
            GY = int.Parse(split[26]);
            GT = float.Parse(split[27], CultureInfo.InvariantCulture);
            LA = float.Parse(split[28], CultureInfo.InvariantCulture);
            LG = float.Parse(split[29], CultureInfo.InvariantCulture);
            GF = int.Parse(split[30]);
            GN = int.Parse(split[31]);
            HD = float.Parse(split[32], CultureInfo.InvariantCulture);
            GA = float.Parse(split[33], CultureInfo.InvariantCulture);
            GAU = int.Parse(split[34]);
            GG = float.Parse(split[35], CultureInfo.InvariantCulture);
            GGU = int.Parse(split[36]);
            GDT = int.Parse(split[37]);
            GDI = int.Parse(split[38]);
            // GI is the last field and may carry the frame's line break, which int.Parse accepts
            // as trailing white space.
            GI = int.Parse(split[39]);
        }

        [ReadingDefinitionAttribute("Product Family")]
        public string ProductFamily { get; set; }   // v$

        [ReadingDefinitionAttribute("Format")]
        public int Format { get; set; }             // 8 = USB, 9 = ASCII 1

        [ReadingDefinitionAttribute("Version")]
        public int Version { get; set; }            // v0, v1, v2 or v3 (represented as normal integer)

        [ReadingDefinitionAttribute("File index")]
        public int Index { get; set; }              // field_size = 4; // file index in PLG8000

        [ReadingDefinitionAttribute("Mode")]
        public string Mode { get; set; }            // field_size = 1; // NOT IN UsbGeneratorBlue_Firmware_V1.01-07_Reader_11.doc

        [ReadingDefinitionAttribute("Locator Frequency")]
        public float Frequency { get; set; }        // field_size = 8; // NOT IN UsbGeneratorBlue_Firmware_V1.01-07_Reader_11.doc

        [ReadingDefinitionAttribute("Locator Alpha Numeric Display Characters")]
        public string LogId { get; set; }           // field_size = 4; // NOT IN UsbGeneratorBlue_Firmware_V1.01-07_Reader_11.doc

        [ReadingDefinitionAttribute("Additional Locator Data")]
        public string LocData { get; set; }         // field_size = 16; // NOT IN UsbGeneratorBlue_Firmware_V1.01-07_Reader_11.doc

        /// <summary>
        /// F1 is the only Depth field in this format, so it is the only value converted, with
        /// metres as both the source and the target unit.
        /// </summary>
        [ReadingDefinitionAttribute("Depth", PropertyMeasurementType = MeasurementType.Depth, PropertyMeasurementUnit = MeasurementUnit.Meters)]
        public float F1 { get; set; }               // field_size = 4;

        [ReadingDefinitionAttribute("Fault Find Signal in dB Microvolts")]
        public float F2 { get; set; }               // field_size = 4;

        [ReadingDefinitionAttribute("Locate Current in Amps")]
        public float F3 { get; set; }               // field_size = 4;

        [ReadingDefinitionAttribute("Phase in Degrees")]
        public float F4 { get; set; }               // field_size = 4;

        [ReadingDefinitionAttribute("Signal Strength")]
        public float F5 { get; set; }               // field_size = 4;

        [ReadingDefinitionAttribute("Gain in dB")]
        public float F6 { get; set; }               // field_size = 4;

    }

    // $,FORMAT,VERSION,FS,INDEX,MODE,U1,U2,U3,LS,ANT,DUC,DV,CU,CV,LU,LV,FU,FV,[LGM,MT,MD,MS,MG],[D],[G]
    // UsbGeneratorBlue_ASCII2_to_ASCII3_Formats_Issue_3.doc
    public class RadioDetectionCommandFormat2Version3 : RadioDetectionCommandBase
    {
        /// <summary>
        /// This frame needs at least 45 fields; a shorter or non-numeric frame throws and is
        /// dropped in the same way as Format 1.
        /// </summary>
        public RadioDetectionCommandFormat2Version3(string[] split)
        {
            ProductFamily = split[0];
            Format = int.Parse(split[1]);
            Version = int.Parse(split[2]);
            FS = split[3];
            Index = int.Parse(split[4]);
            Mode = split[5];
            U1 = split[6];
            U2 = int.Parse(split[7]);
            U3 = split[8];
            LS = split[9];
            Ant = split[10];
            // Du is read only as the source unit for the depth conversion, and it is compared
            // exactly with "cm" and "inches".
            Du = split[11];
            // Dv is an int, so depth arrives in whole units of Du, for example 150 with Du "cm".
            Dv = int.Parse(split[12]);
            Cu = split[13];
            Cv = int.Parse(split[14]);
            Lu = split[15];
            Lv = int.Parse(split[16]);
            Fu = split[17];
            Fv = int.Parse(split[18]);
            LGM = split[19];
            MT = split[20];
            MD = split[21];
            MS = split[22];
            MG = split[23];
            RD = int.Parse(split[24]);
            RM = int.Parse(split[25]);
            RY = int.Parse(split[26]);
            RT = float.Parse(split[27], CultureInfo.InvariantCulture);
            RU = int.Parse(split[28]);
            GD = int.Parse(split[29]);
            GM = int.Parse(split[30]);
            GY = int.Parse(split[31]);
            GT = float.Parse(split[32], CultureInfo.InvariantCulture);
            LA = float.Parse(split[33], CultureInfo.InvariantCulture);
            LG = float.Parse(split[34], CultureInfo.InvariantCulture);
            GF = int.Parse(split[35]);
            GN = int.Parse(split[36]);
            HD = float.Parse(split[37], CultureInfo.InvariantCulture);
            GA = float.Parse(split[38], CultureInfo.InvariantCulture);
            GAU = int.Parse(split[39]);
            GG = float.Parse(split[40], CultureInfo.InvariantCulture);
            GGU = int.Parse(split[41]);
            GDT = int.Parse(split[42]);
            GDI = int.Parse(split[43]);
            // GI is the last field and may carry the line break, which int.Parse accepts.
            GI = int.Parse(split[44]);
        }

        [ReadingDefinitionAttribute("Product Family")]
        public string ProductFamily { get; set; }
        [ReadingDefinitionAttribute("Format")]
        public int Format { get; set; }
        [ReadingDefinitionAttribute("Version")]
        public int Version { get; set; }
        [ReadingDefinitionAttribute("FS")]
        public string FS { get; set; }
        [ReadingDefinitionAttribute("File Index")]
        public int Index { get; set; }
        [ReadingDefinitionAttribute("Mode")]
        public string Mode { get; set; }
        [ReadingDefinitionAttribute("Locator Frequency")]
        public string U1 { get; set; }
        [ReadingDefinitionAttribute("Gain Output")]
        public int U2 { get; set; }
        [ReadingDefinitionAttribute("Signal Strength")]
        public string U3 { get; set; }
        [ReadingDefinitionAttribute("Line or Sonde Depth Estimation")]
        public string LS { get; set; }
        [ReadingDefinitionAttribute("Antenna Mode")]
        public string Ant { get; set; }
        public string Du { get; set; }
        [ReadingDefinitionAttribute("Depth Estimation Value", PropertyMeasurementType = MeasurementType.Depth, PropertyMeasurementUnit = MeasurementUnit.Meters)]
        public int Dv { get; set; }
        /// <summary>
        /// Cu, Lu and Fu are never used for conversion, so Cv, Lv and Fv keep the device's own
        /// units.
        /// </summary>
        public string Cu { get; set; }
        [ReadingDefinitionAttribute("Current Estimation Value")]
        public int Cv { get; set; }
        public string Lu { get; set; }
        [ReadingDefinitionAttribute("Current Value in Decibels")]
        public int Lv { get; set; }
        public string Fu { get; set; }
        [ReadingDefinitionAttribute("Fault-Find Signal Strength Value")]
        public int Fv { get; set; }
    }
}
