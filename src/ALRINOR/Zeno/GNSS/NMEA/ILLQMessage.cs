/*
 * Parsed LLQ sentence with easting and northing in place of latitude and longitude, a numeric
 * quality code and a settable 3D standard deviation.
 */
using System;

namespace ALRINOR.Zeno.GNSS.NMEA
{
    internal interface ILLQMessage : INMEAMessage
    {
        double Easting { get; }
        double Northing { get; }
        double Height { get; }
        double StdDev3D { get; set; }
        DateTime PositionTime { get; }
        int NumUsedSatellites { get; }
        long PositionQuality { get; }
    }
}
