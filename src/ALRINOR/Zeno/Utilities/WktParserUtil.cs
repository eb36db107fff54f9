/*
 * Shared WKT tag names, unit names, and the three punctuation characters used when reading and
 * writing WKT text. The node classes write brackets with OPEN_BRACKET and CLOSE_BRACKET, and the
 * parser splits bracket contents into fields on DELIMITER.
 */
namespace ALRINOR.Zeno.Utilities
{
    // https://docs.microsoft.com/en-us/previous-versions/windows/desktop/eds/about-well-known-text-strings
    public class WktParserUtil
    {
        /// <summary>
        /// These match the TAG constants on the node classes, which are the ones the parser reads.
        /// </summary>
        public const string TAG_PROJCS = "PROJCS";
        public const string TAG_GEOGCS = "GEOGCS";
        public const string TAG_GEOCCS = "GEOCCS";
        public const string TAG_VERTCS = "VERTCS";
        public const string TAG_DATUM = "DATUM";
        public const string TAG_VDATUM = "VDATUM";
        public const string TAG_SPHEROID = "SPHEROID";
        public const string TAG_PRIMEM = "PRIMEM";
        public const string TAG_UNIT = "UNIT";
        public const string TAG_PROJECTION = "PROJECTION";
        public const string TAG_PARAMETER = "PARAMETER";

        public const string UNIT_DEGREE = "Degree";
        public const string UNIT_METER = "Meter";

        public const char OPEN_BRACKET = '[';
        public const char CLOSE_BRACKET = ']';
        public const char DELIMITER = ',';
    }
}
