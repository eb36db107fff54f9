/*
 * Datum node with a name and a spheroid; ToWkt writes DATUM["name",SPHEROID[...]] and throws if
 * Spheroid is null.
 */
namespace ALRINOR.Zeno.Utilities
{
    public class WktDatum: IWellKnowText
    {
        public const string TAG = "DATUM";
        
        public string Name { get; set; }

        public WktSpheroid Spheroid { get; set; }

        public string ToWkt()
        {
            return string.Format("{0}{1}\"{2}\",{3}{4}", TAG, WktParserUtil.OPEN_BRACKET, Name,
                Spheroid.ToWkt(), WktParserUtil.CLOSE_BRACKET);
        }
    }
}
