/*
 * Turns a spatial reference WKT string into a list of coordinate system objects. Parse finds every
 * uppercase word directly followed by '[' and builds one object per top-level PROJCS, GEOGCS or
 * VERTCS, ignoring the rest. Each builder cuts out its tag's bracket contents with GetTagValue and
 * takes the first quoted string as the name with GetName. It then repeats the same tag scan over
 * its own contents to find children. Fields are split on commas, numbers are parsed with the
 * invariant culture, and any exception is logged and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using log4net;

namespace ALRINOR.Zeno.Utilities
{
    public class WellKnownTextParser
    {
        private static ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Parse spatial reference
        /// </summary>
        /// <param name="strWkt">The spatial reference string can consist of one or more Well-known Text (WKS)</param>
        /// <returns>Returns a list of WKT definations</returns>
        /// <exception cref="ArgumentNullException" />
        /// <exception cref="FormatException"/>
        public static List<IWellKnowText> Parse(string strWkt)
        {
            List<IWellKnowText> lstWktSys = new List<IWellKnowText>();

            // Set once a PROJCS is seen, so the GEOGCS nested inside it is not added again as an
            // entry of its own.
            bool bProjectedCS = false;

            try
            {
                // Nested tags such as DATUM and UNIT also match, and so does a bare '[' as an
                // empty tag; the switch drops all of these.
                var matches = Regex.Matches(strWkt, @"[A-Z]*\[");
                foreach (Match m in matches)
                {
                    string strValue = m.Value.TrimEnd('[');
                    switch (strValue)
                    {
                        case "PROJCS":
                            bProjectedCS = true;
                            WktProjectedCoordinateSystem pcs = GetPCS(GetTagValue(strWkt, WktProjectedCoordinateSystem.TAG));
                            lstWktSys.Add(pcs);
                            break;
                        case "GEOGCS":
                            // A GEOGCS met before any PROJCS in the text is still added, because
                            // the flag is set only when a PROJCS is reached.
                            if (bProjectedCS)
                                break;
                            WktGeographicCoordinateSystem gcs = GetGCS(GetTagValue(strWkt, WktGeographicCoordinateSystem.TAG));
                            lstWktSys.Add(gcs);
                            break;
                        case "VERTCS":
                            WktVerticalCoordinateSystem vcs = GetVCS(GetTagValue(strWkt, WktVerticalCoordinateSystem.TAG));
                            lstWktSys.Add(vcs);
                            break;
                    }
                }
            }
            catch (Exception error)
            {
                log.Error(error);
                // Rethrown as is, so callers get the same exception type the parsing raised, such
                // as a FormatException from a bad number.
                throw;
            }
            return lstWktSys;
        }

        /// <summary>
        /// Returns the text between the first two double quotes, e.g. "WGS_1984",6378137.0 gives
        /// WGS_1984. With no quote at all, Substring gets a length of -1 and throws.
        /// </summary>
        private static string GetName(string strWkt)
        {
            int nStart = strWkt.IndexOf('"') + 1; // string start position
            int nEnd = strWkt.IndexOf('"', nStart); // string end position
            return strWkt.Substring(nStart, nEnd - nStart);
        }
        
        /// <summary>
        /// Geographic Coordinate System
        /// </summary>
        /// <param name="strGcs"></param>
        /// <returns></returns>
        private static WktGeographicCoordinateSystem GetGCS(string strGCS)
        {
            WktGeographicCoordinateSystem wgcs = new WktGeographicCoordinateSystem();
            wgcs.Name = GetName(strGCS);

            var matches = Regex.Matches(strGCS, @"[A-Z]*\[");
            foreach (Match m in matches)
            {
                string strValue = m.Value.TrimEnd('[');
                switch (strValue)
                {
                    case "DATUM":
                        wgcs.Datum = GetDatum(GetTagValue(strGCS, WktDatum.TAG));
                        break;
                    case "PRIMEM":
                        // PRIMEM contents split into name and longitude, e.g. "Greenwich",0.0
                        // gives Greenwich and 0; a longitude that is not a number throws
                        // FormatException.
                        string[] strPrimeMeridian = GetTagValue(strGCS, WktPrimeMeridian.TAG).Split(WktParserUtil.DELIMITER);
                        wgcs.PrimeMeridian = new WktPrimeMeridian()
                        {
                            Name = GetName(strPrimeMeridian[0]),
                            Longitude = double.Parse(strPrimeMeridian[1], System.Globalization.CultureInfo.InvariantCulture)
                        };
                        break;
                    case "UNIT":
                        wgcs.Unit = GetUnit(GetTagValue(strGCS, WktUnit.TAG));
                        break;
                }
            }

            return wgcs;
        }

        /// <summary>
        /// Builds a projected system from the contents of PROJCS[...]: name, nested GEOGCS,
        /// projection name and unit, then every PARAMETER in text order.
        /// </summary>
        private static WktProjectedCoordinateSystem GetPCS(string strPcs)
        {
            WktProjectedCoordinateSystem wpcs = new WktProjectedCoordinateSystem();
            wpcs.Name = GetName(strPcs);

            var matches = Regex.Matches(strPcs, @"[A-Z]*\[");
            foreach (Match m in matches)
            {
                string strValue = m.Value.TrimEnd('[');
                switch (strValue)
                {
                    case "GEOGCS":
                        // The nested GEOGCS is built here with GetGCS, which is why Parse skips
                        // the top-level GEOGCS match once a PROJCS was seen.
                        wpcs.GeographicCoordinateSystem = GetGCS(GetTagValue(strPcs, WktGeographicCoordinateSystem.TAG));
                        break;
                    case "PROJECTION":
                        wpcs.Projection = new WktProjection()
                        {
                            Name = GetName(GetTagValue(strPcs, WktProjection.TAG))
                        };
                        break;
                    case "UNIT":
                        // GetTagValue takes the last UNIT in these contents, which is the one
                        // after the nested GEOGCS when the PROJCS unit follows it.
                        wpcs.Unit = GetUnit(GetTagValue(strPcs, WktUnit.TAG));
                        break;
                }
            }

            // parameter
            var matches1 = Regex.Matches(strPcs, string.Format(@"{0}\[(.*?)\]", WktParameter.TAG));
            // The lazy pattern stops at the first ']'. This holds while a PARAMETER has no nested
            // brackets, e.g. PARAMETER["False_Easting",500000.0] captures
            // "False_Easting",500000.0.
            foreach (Match m in matches1)
            {
                // Field 0 is the quoted name and field 1 the value, kept as raw text.
                string[] strParams = m.Groups[1].Value.Split(WktParserUtil.DELIMITER);
                wpcs.Parameters.Add(new WktParameter()
                {
                    Name = GetName(strParams[0]),
                    Value = strParams[1] // projection parameter value do not use double , some are in degree (e.g. Hu Tzu Shan 1968)
                });
            }
            
            return wpcs;
        }

        /// <summary>
        /// Vertical Coordinate System
        /// </summary>
        /// <param name="strVcs"></param>
        /// <returns></returns>
        private static WktVerticalCoordinateSystem GetVCS(string strVcs)
        {
            WktVerticalCoordinateSystem wvcs = new WktVerticalCoordinateSystem();
            wvcs.Name = GetName(strVcs);

            // In VDATUM[ the match starts at the V and reads as VDATUM, so it does not fall into a
            // DATUM case.
            var matches = Regex.Matches(strVcs, @"[A-Z]*\[");
            foreach (Match m in matches)
            {
                string strValue = m.Value.TrimEnd('[');
                switch (strValue)
                {
                    case "VDATUM":
                        wvcs.Datum = new WktVerticalDatum()
                        {
                            Name = GetName(GetTagValue(strVcs, WktVerticalDatum.TAG)),
                        };
                        break;
                    case "UNIT":
                        wvcs.Unit = GetUnit(GetTagValue(strVcs, WktUnit.TAG));
                        break;
                }
            }

            // parameter
            var matches1 = Regex.Matches(strVcs, string.Format(@"{0}\[(.*?)\]", WktParameter.TAG));
            foreach (Match m in matches1)
            {
                string[] strParams = m.Groups[1].Value.Split(WktParserUtil.DELIMITER);
                wvcs.Parameters.Add(new WktParameter()
                {
                    Name = GetName(strParams[0]),
                    Value = strParams[1] // projection parameter value do not use double , some are in degree (e.g. Hu Tzu Shan 1968)
                });
            }

            return wvcs;
        }

        /// <summary>
        /// Takes UNIT contents such as "Meter",1.0 and returns the name Meter with factor 1, parsed
        /// with the invariant culture.
        /// </summary>
        private static WktUnit GetUnit(string strUnit)
        {
            WktUnit wunit = new WktUnit();

            string[] strParams = strUnit.Split(WktParserUtil.DELIMITER);
            wunit.Name = GetName(strParams[0]);
            // Only fields 0 and 1 are read; a unit with fewer than two fields throws
            // IndexOutOfRangeException.
            wunit.ConversionFactor = double.Parse(strParams[1], System.Globalization.CultureInfo.InvariantCulture);

            return wunit;
        }

        /// <summary>
        /// Reads the datum name, then splits the SPHEROID contents into name, semi-major axis and
        /// inverse flattening, all parsed with the invariant culture.
        /// </summary>
        private static WktDatum GetDatum(string strDatum)
        {
            WktDatum wdatum = new WktDatum();
            wdatum.Name = GetName(strDatum);

            // spheroid
            string[] strSpheroid = GetTagValue(strDatum, WktSpheroid.TAG).Split(WktParserUtil.DELIMITER);
            wdatum.Spheroid = new WktSpheroid()
            {
                Name = GetName(strSpheroid[0]),
                SemiMajorAxis = double.Parse(strSpheroid[1], System.Globalization.CultureInfo.InvariantCulture),
                InverseFlattening = double.Parse(strSpheroid[2], System.Globalization.CultureInfo.InvariantCulture)
            };

            return wdatum;
        }

        /// <summary>
        /// Function to collect matchings brackets.
        /// </summary>
        /// <param name="strWkt"></param>
        /// <param name="strTag"></param>
        /// <returns></returns>
        /// For example sometimes we need to determine all text enclosed by spaces & brackets [] between 
        /// two braces of projection properties. This way it grouped  all text enclosed by brackets in PROJECTION
        /// and skipping everything else.
        private static string GetTagValue(string strWkt, string strTag)
        {
            // Stays -1 until the first '[', so the balance check below cannot end the scan before
            // any bracket is seen.
            int nStack = -1;

            int nCloseBracketCount = 0;

            // Scanning starts at the last occurrence of the tag in the given text, so when a tag
            // name repeats, the last one is used.
            int nStartStack = strWkt.LastIndexOf(strTag); // start from the position where tags exists
            int nEndStack = 0;
            bool bInTag = false;
            for (int i = nStartStack, count = strWkt.Length; i < count; i++)
            {
                char chKey = strWkt[i];
                switch (chKey)
                {
                    // Only the first '[' after the tag sets the start and resets the counters;
                    // deeper ones just raise the open count.
                    case '[':
                        if (!bInTag)
                        {
                            nStartStack = i;
                            nStack = 0;
                            nCloseBracketCount = 0;
                            bInTag = true;
                        }

                        nStack++;
                        break;
                    case ']':
                        // Every ']' counts, and the scan stops when closes equal opens, which is
                        // at the bracket matching the first one.
                        nCloseBracketCount++;
                        break;
                }

                // Trace on UNIT["Meter",1.0]: '[' at index 4 gives one open, ']' at 16 gives one
                // close, so the end is 16.
                if (nCloseBracketCount == nStack)
                {
                    nEndStack = i;
                    break;
                }
            }

            // Both outer brackets are dropped: Substring(5, 11) in that trace gives "Meter",1.0.
            // If the brackets never balance, the end stays 0 and Substring throws.
            nStartStack++;// do not include  the first left square bracket [
            return strWkt.Substring(nStartStack, nEndStack - nStartStack);
        }
    }
}
