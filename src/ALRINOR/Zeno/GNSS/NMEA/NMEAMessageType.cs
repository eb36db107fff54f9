/*
 * COM-visible list of NMEA message kinds with explicit values 0 to 16. Unknown is 0, so an unset
 * field reads as Unknown.
 */
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.GNSS.NMEA
{
    [ComVisible(true)]
    [Guid("661805C5-1997-4314-BFB5-6C7AE4C3CA32")]
    public enum NMEAMessageType
    {
        Unknown = 0,
        GGA = 1,
        GLL = 2,
        GSA = 3,
        GSV = 4,
        RMC = 5,
        VTG = 6,
        RME = 7,
        GGQ = 8,
        GST = 9,
        LLQ = 10,

        /// <summary>
        /// These members continue the numbering from 11, so existing values keep their numbers only
        /// if new kinds are appended from 17 onward.
        /// </summary>
        ZDA = 11,
        GAA = 12,
        GAB = 13,
        PTNL_AVR = 14,
        GPGSOF = 15,
        PMGNPOS = 16
    }
}
