/*
 * Parsed fields of an NMEA GGA sentence: position, height with geoid undulation, HDOP, fix time,
 * satellites used, age of differential data, reference station and solution type.
 */
using System;

namespace ALRINOR.Zeno.GNSS.NMEA
{
    internal interface IGGAMessage : INMEAMessage
    {
        double Longitude { get; }
        double Latitude { get; }
        double Height { get; }
        double GeoidUndulation { get; }
        double HDOP { get; }
        DateTime PositionTime { get; }
        int NumUsedSatellites { get; }
        int AgeOfDifferentialData { get; }
        string ReferenceStationId { get; }
        NMEAPosSolutionType PositionSolution { get; }
    }
}
