/*
 * Prime meridian node; ToWkt writes PRIMEM["name",longitude] using the invariant culture. A zero
 * longitude is forced to one decimal place, so 0 prints as 0.0, while other values keep their
 * shortest form.
 */
using System.Globalization;

namespace ALRINOR.Zeno.Utilities
{
    public class WktPrimeMeridian: IWellKnowText
    {
        public const string TAG = "PRIMEM";

        public string Name { get; set; }

        public double Longitude { get; set; }

        public string ToWkt()
        {
            string strLatitude = Longitude == 0.0
                ? Longitude.ToString("F1", CultureInfo.InvariantCulture)
                : Longitude.ToString(CultureInfo.InvariantCulture);

            return string.Format("{0}{1}\"{2}\",{3}{4}", TAG, WktParserUtil.OPEN_BRACKET, Name, strLatitude,
                WktParserUtil.CLOSE_BRACKET);
        }
    }
}
