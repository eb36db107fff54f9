/*
 * Parsed NMEA RMC sentence: position and time, with speed and course over ground, magnetic
 * variation and solution type, and no height.
 */
using System;

namespace ALRINOR.Zeno.GNSS.NMEA
{
    internal interface IRMCMessage : INMEAMessage
    {
        double Longitude { get; }
        double Latitude { get; }
        DateTime PositionTime { get; }
        double SpeedOverGround { get; }
        double CourseOverGround { get; }
        double MagneticVariation { get; }
        NMEAPosSolutionType PositionSolution { get; }
    }
}
