/*
 * Unit node; ToWkt writes UNIT["name",factor] with the invariant culture, so the decimal separator
 * is a dot. Only an exact 1 is given a decimal place, as in UNIT["Meter",1.0], while 0.3048 prints
 * as it is.
 */
using System.Globalization;

namespace ALRINOR.Zeno.Utilities
{
    public class WktUnit: IWellKnowText
    {
        public const string TAG = "UNIT";
        
        public string Name { get; set; }
        
        public double ConversionFactor { get; set; }

        public string ToWkt()
        {
            // Change 1 to 1.0
            string strConversionFactor = ConversionFactor == 1.0
                ? ConversionFactor.ToString("F1", CultureInfo.InvariantCulture)
                : ConversionFactor.ToString(CultureInfo.InvariantCulture);

            return string.Format("{0}{1}\"{2}\",{3}{4}", TAG, WktParserUtil.OPEN_BRACKET, Name, strConversionFactor,
                WktParserUtil.CLOSE_BRACKET);
        }
    }
}
