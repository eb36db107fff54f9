/*
 * Kinds of measured quantity. Only Unknown has an explicit value, so Azimuth is 1 and
 * ReceiverHeight is 18, and inserting a member shifts every later value.
 */
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.Measuring
{
    [ComVisible(true)]
    [Guid("A9F8B989-FE74-4165-ABE5-FBEF734FD7C8")]
    public enum MeasurementType
    {
        Unknown = 0,
        Azimuth,
        HorizontalAngle,
        VerticalAngle,
        SlopeDistance,
        HorizontalDistance,
        VerticalDistanceUp,
        VerticalDistanceDown,
        Pressure,
        Temperature,
        Humidity,
        Generic,
        Distance,
        Length,
        Depth,
        MetaData,
        DeltaHeight,
        DeltaHeight2,
        ReceiverHeight
    }
}
