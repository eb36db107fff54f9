/*
 * One NMEA GSV sentence in a sequence. MessageNumber and TotalNumberOfMessages show when all
 * satellites in view have arrived.
 */
using System.Collections.Generic;

namespace ALRINOR.Zeno.GNSS.NMEA
{
    internal interface IGSVMessage : INMEAMessage
    {
        int MessageNumber { get; }
        int TotalNumberOfMessages { get; }
        int TotalNumberOfSatsInView { get; }
        IEnumerable<IGNSSSatelliteInfo> SatelliteInfo { get; }
    }
}
