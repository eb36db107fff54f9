/*
 * Parsed NMEA GLL sentence: latitude, longitude, fix time and solution type, with no height.
 */
using System;

namespace ALRINOR.Zeno.GNSS.NMEA
{
    internal interface IGLLMessage : INMEAMessage
    {
        double Longitude { get; }
        double Latitude { get; }
        DateTime PositionTime { get; }
        NMEAPosSolutionType PositionSolution { get; }
    }
}
