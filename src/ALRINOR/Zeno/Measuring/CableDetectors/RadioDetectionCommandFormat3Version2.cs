using System;

namespace ALRINOR.Zeno.Measuring.CableDetectors
{
    /// <summary>
    /// EHD Version 3 Device Reading Definitions
    /// </summary>
    public class RadioDetectionCommandFormat3Version2 : RadioDetectionCommandBase
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="split">Split String</param>
        public RadioDetectionCommandFormat3Version2(string[] split)
        {
            // The split array must hold at least 27 entries, since the highest index read is 26; a
            // shorter response throws IndexOutOfRangeException before any later field is set.
            FS = split[0];
            // int.Parse uses the current culture and throws FormatException on an empty or
            // non-numeric field, so a single bad numeric column fails the whole reading.
            Index = int.Parse(split[1]);
            Mode = split[2];
            U1 = split[3];
            U2 = split[4];
            U3 = split[5];
            LS = split[6];
            Ant = split[7];
            Du = split[8];
            // Dv is parsed as a whole number, so a depth reported with a fractional part fails to
            // parse rather than being rounded.
            Dv = int.Parse(split[9]);
            Cu = split[10];
            Cv = int.Parse(split[11]);
            Lu = split[12];
            Lv = int.Parse(split[13]);
            // Entries 14 to 16 are skipped; the column positions must match the device format
            // exactly, so inserting or removing a field shifts every later assignment.
            LGM = split[17];
            MT = split[18];
            MD = split[19];
            MS = split[20];
            MG = split[21];
            // These RD to RU assignments target members not declared in this class, so their types
            // come from the base class.
            RD = int.Parse(split[22]);
            RM = int.Parse(split[23]);
            RY = int.Parse(split[24]);
            // float.Parse uses the invariant culture, so a decimal point in the device text is
            // read the same on handhelds set to a comma-decimal locale.
            RT = float.Parse(split[25], System.Globalization.CultureInfo.InvariantCulture);
            RU = int.Parse(split[26]);
        }

        #endregion

        #region Properties

        /// <summary>
        /// device response start
        /// </summary>
        [ReadingDefinition("FS")]
        public string FS { get; set; }

        /// <summary>
        /// current file index number.
        /// </summary>
        [ReadingDefinition("File Index")]
        public int Index { get; set; }

        /// <summary>
        /// available modes
        /// </summary>
        [ReadingDefinition("Mode")]
        public string Mode { get; set; }

        /// <summary>
        /// locator frequency in Hz
        /// </summary>
        [ReadingDefinition("Locator Frequency")]
        public string U1 { get; set; }

        /// <summary>
        /// gain output given as AOG Logic output voltage (ALV)
        /// </summary>
        [ReadingDefinition("Gain Output")]
        public string U2 { get; set; }

        /// <summary>
        /// determined value or no value if estimation failed
        /// </summary>
        [ReadingDefinition("Signal Strength")]
        public string U3 { get; set; }

        /// <summary>
        /// determined value with the last estimation method for the line depth
        /// </summary>
        [ReadingDefinition("Line or Sonde Depth Estimation")]
        public string LS { get; set; }

        /// <summary>
        /// determined value with the last and used estimation method for the associated antenna mode
        /// </summary>
        [ReadingDefinition("Antenna Mode")]
        public string Ant { get; set; }

        /// <summary>
        /// unit of the depth estimation
        /// </summary>
        public string Du { get; set; }

        /// <summary>
        /// value of the depth estimation
        /// </summary>
        [ReadingDefinition("Depth Estimation Value", PropertyMeasurementType = MeasurementType.Length, PropertyMeasurementUnit = MeasurementUnit.Meters)]
        public int Dv { get; set; }

        /// <summary>
        /// unit of the current estimated value
        /// </summary>
        public string Cu { get; set; }

        /// <summary>
        /// calculates the value
        /// </summary>
        [ReadingDefinition("Current Estimation Value")]
        public int Cv { get; set; }

        /// <summary>
        /// logarithmic scale value [dB diff (eta 0..90)] with standardized range (-30..0..+30).
        /// </summary>
        public string Lu { get; set; }

        /// <summary>
        /// current value decibels
        /// </summary>
        [ReadingDefinition("Current Value in Decibels")]
        public int Lv { get; set; }

        #endregion
    }
}
