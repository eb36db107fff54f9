using System;

namespace ALRINOR.Zeno.SpatialReferences
{
    /// <summary>
    /// Each base is the start of a band of 100 or more unit codes in alrinorScalarReferenceType.
    /// Meters 101 and inches 105 fall in the length band 100, and degrees 502 falls in the angle
    /// band 500.
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("B016EC76-CCDD-4D3A-B9A4-CA7736750DAA")]
    public enum alrinorScalarReferenceBaseType
    {
        alrinorScalarRefUnknown = 0,
        alrinorScalarRefLength = 100,
        alrinorScalarRefAngles = 500,
        alrinorScalarRefTemperatures = 1000,
        alrinorScalarRefPressures = 1500,
        alrinorScalarRefAreas = 2000,
    }

    [System.Runtime.InteropServices.GuidAttribute("3FAE717C-6253-4E5C-BD1D-0593B2334FA7")]
    [Flags]
    public enum alrinorScalarReferenceType
    {
        alrinorUnitUnknown = 0,
        /// <summary>
        /// Unit codes are their band base plus a small index, for example square feet 2002 = areas
        /// 2000 + 2.
        /// </summary>
        alrinorUnitMeters = 101,
        alrinorUnitUSSurveyFeet = 102,
        alrinorUnitInternationalFeet = 103,
        alrinorUnitCentimeters = 104,
        alrinorUnitInches = 105,
        alrinorScalarReferenceTypeUSSurveyYard = 106,
        alrinorUnitRadians = 501,
        alrinorUnitDegrees = 502,
        alrinorUnitGrads = 503,
        alrinorTemperatureMetric = 1001,
        alrinorUnitSquareMeters = 2001,
        alrinorUnitSquareFeet = 2002,
    }
}
