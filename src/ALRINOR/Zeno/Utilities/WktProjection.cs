/*
 * Projection node with only a name, written as PROJECTION["name"] with no value after the name.
 */
namespace ALRINOR.Zeno.Utilities
{
    public class WktProjection: IWellKnowText
    {
        public const string TAG = "PROJECTION";
        
        public string Name { get; set; }

        public string ToWkt()
        {
            return string.Format("{0}{1}\"{2}\"{3}", TAG, WktParserUtil.OPEN_BRACKET, Name,
                WktParserUtil.CLOSE_BRACKET);
        }
    }
}
