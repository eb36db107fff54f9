/*
 * Parsed NMEA GSA sentence: PDOP, HDOP and VDOP, fix mode and fix type, and the numbers of the
 * satellites used in the solution.
 */
using System.Collections.Generic;

namespace ALRINOR.Zeno.GNSS.NMEA
{
    internal interface IGSAMessage : INMEAMessage
    {
        double PDOP { get; }
        double HDOP { get; }
        double VDOP { get; }
        NMEAPosFixMode PosFixMode { get; }
        NMEAPosFixType PosFixType { get; }
        IEnumerable<int> UsedSatellites { get; }
    }
}
