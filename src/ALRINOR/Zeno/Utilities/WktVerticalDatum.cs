/*
 * Vertical datum node holding only a name, written as VDATUM["name"] with nothing after the name.
 */
namespace ALRINOR.Zeno.Utilities
{
    public class WktVerticalDatum: IWellKnowText
    {
        public const string TAG = "VDATUM";
        
        public string Name { get; set; }

        public string ToWkt()
        {
            return string.Format("{0}{1}\"{2}\"{3}", TAG, WktParserUtil.OPEN_BRACKET, Name,
                WktParserUtil.CLOSE_BRACKET);
        }
    }
}
