/*
 * One measured value with its timestamp and definition metadata. Value is an untyped object, while
 * ConvertTo returns the reading as a double in a requested unit.
 */
using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.Measuring
{
    [ComVisible(true)]
    [Guid("9BE2038C-FA2D-44C5-A7EE-B370569821F2")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IReading
    {
        object Value { get; }

        DateTime TimeStamp { get; }

        // get the metadata of the value
        IReadingDefinition Definition { get; }

        double ConvertTo(MeasurementUnit eTgtUnit);
    }
}
