/*
 * Parsed NMEA GST sentence giving error statistics: standard deviations per axis, error ellipse
 * axes and orientation, and range-input deviation, stamped with the position time.
 */
using System;

namespace ALRINOR.Zeno.GNSS.NMEA
{
    internal interface IGSTMessage : INMEAMessage
    {
        double StdDevLat { get; }
        double StdDevLon { get; }
        double StdDevHeight { get; }

        double OrientationSemiMajorAxis { get; }
        double StdDevSemiMajorAxis { get; }
        double StdDevSemiMinorAxis { get; }
        double StdDevRangeInputs { get; }

        DateTime PositionTime { get; }
    }
}
