/*
 * Geographic system node; ToWkt writes GEOGCS["name",DATUM[...],PRIMEM[...],UNIT[...]] and throws
 * NullReferenceException unless Datum, PrimeMeridian and Unit are set.
 */
using System.Text;

namespace ALRINOR.Zeno.Utilities
{
    public class WktGeographicCoordinateSystem: IWellKnowText
    {
        public const string TAG = "GEOGCS";
        
        public string Name { get; set; }
        
        public WktUnit Unit { get; set; }

        public WktDatum Datum { get; set; }

        public WktPrimeMeridian PrimeMeridian { get; set; }

        public WktVerticalCoordinateSystem VerticalCoordinateSystem { get; set; }

        public string ToWkt()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(string.Format("{0}{1}\"{2}\",{3},{4},{5}{6}", TAG, WktParserUtil.OPEN_BRACKET, Name,
                Datum.ToWkt(), PrimeMeridian.ToWkt(), Unit.ToWkt(), WktParserUtil.CLOSE_BRACKET));
            // An optional vertical system is appended after the closing bracket as a sibling, e.g.
            // GEOGCS[...],VERTCS[...], not inside the GEOGCS.
            if (VerticalCoordinateSystem != null)
                sb.Append(string.Format(",{0}", VerticalCoordinateSystem.ToWkt()));

            return sb.ToString();
        }
    }
}
