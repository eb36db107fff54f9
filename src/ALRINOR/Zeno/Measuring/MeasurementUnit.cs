using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.Measuring
{
    /// <summary>
    /// Values are implicit from 1 upward, so append new units only at the end.
    /// </summary>
    [ComVisible(true)]
    [Guid("0273459B-8646-4166-BE50-4A70BCF389E2")]
    public enum MeasurementUnit
    {
        Unknown = 0,
        // all georelated stuff like distances, coordinates (E,N,H),
        // configuration values, height, AND ATR values sent during Set&Measure ATR target
        Centimeters,
        Meters,
        Inches,
        Feet,
        FeetInches,
        Millimeters,
        UsSurveyFeet,
        Generic
    }
}
