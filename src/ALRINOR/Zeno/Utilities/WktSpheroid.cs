/*
 * Spheroid node; ToWkt writes SPHEROID["name",axis,inverse flattening] with invariant-culture
 * numbers and no forced decimals. A parsed 6378137.0 therefore comes back as 6378137, unlike the
 * 1.0 rule in WktUnit.
 */
using System.Globalization;

namespace ALRINOR.Zeno.Utilities
{
    public class WktSpheroid: IWellKnowText
    {
        public const string TAG = "SPHEROID";
        
        public string Name { get; set; }

        public double SemiMajorAxis { get; set; }
        
        public double InverseFlattening { get; set; }

        public string ToWkt()
        {
            string strSemiMajorAxis = SemiMajorAxis.ToString(CultureInfo.InvariantCulture);
            string strInverseFlattening = InverseFlattening.ToString(CultureInfo.InvariantCulture);

            return string.Format("{0}{1}\"{2}\",{3},{4}{5}", TAG, WktParserUtil.OPEN_BRACKET, Name, strSemiMajorAxis,
                strInverseFlattening, WktParserUtil.CLOSE_BRACKET);
        }
    }
}
