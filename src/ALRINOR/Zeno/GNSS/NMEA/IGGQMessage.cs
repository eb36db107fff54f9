/*
 * Parsed GGQ sentence fields. StdDev3D is the only settable member, so it can be changed after
 * parsing.
 */
using System;

namespace ALRINOR.Zeno.GNSS.NMEA
{
    internal interface IGGQMessage : INMEAMessage
    {
        double Longitude { get; }
        double Latitude { get; }
        double Height { get; }
        double StdDev3D { get; set; }
        DateTime PositionTime { get; }
        int NumUsedSatellites { get; }
        NMEAPosSolutionType PositionSolution { get; }
    }
}
