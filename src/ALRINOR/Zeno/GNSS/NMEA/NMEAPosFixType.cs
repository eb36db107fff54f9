/*
 * Numbering starts at 1, following the GSA fix type codes, so the value 0 has no named member.
 */
namespace ALRINOR.Zeno.GNSS.NMEA
{
    internal enum NMEAPosFixType
    {
        NotAvailable = 1,
        Fix2D = 2,
        Fix3D = 3
    }
}
