/*
 * Named parameter whose value stays text, so ToWkt writes it back unquoted and unchanged, e.g.
 * PARAMETER["Scale_Factor",0.9996].
 */
namespace ALRINOR.Zeno.Utilities
{
    public class WktParameter: IWellKnowText
    {
        public const string TAG = "PARAMETER";
        
        public string Name { get; set; }

        public string Value { get; set; }

        public string ToWkt()
        {
            return string.Format("{0}{1}\"{2}\",{3}{4}", TAG, WktParserUtil.OPEN_BRACKET, Name, Value,
                WktParserUtil.CLOSE_BRACKET);
        }
    }
}
