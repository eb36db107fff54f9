/*
 * GSA fix mode, manual or automatic, with Unknown as 0.
 */
namespace ALRINOR.Zeno.GNSS.NMEA
{
    internal enum NMEAPosFixMode
    {
        Unknown = 0,
        Manual = 1,
        Automatic = 2
    }
}
