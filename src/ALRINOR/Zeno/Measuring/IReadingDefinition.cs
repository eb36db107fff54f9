using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.Measuring
{
    /// <summary>
    /// AliasName can be reassigned so that one reading is treated as a different measurement type
    /// in calculations.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    [Guid("C566BA53-74F0-4D76-B54B-5E1BFDC989D3")]
    public interface IReadingDefinition
    {
        string Name { get; }

        string AliasName { get; set; }

        // a module can offer several aliasname for one real measurement value. By assigning
        // and alias name it is possible to pretend that e.g. instrument height (which is a
        // height value) is a zenith angle value, so the calculation will handle it as a zenith
        // angle value .... this is for calculding extended diff case
        /*
         *  Hi   [m]    
            Hcs  [m]
            HR   [m]
            Hz   [°,g,mil]
            ÆHz  [°,g,mil]
            ÆHt  [°,g,mil]
            ÆVz  [°,g,mil]
            ÆVt  [°,g,mil]
            ÆSD  [m]
            ÆHD  [m]
            ÆHc  [m]
            ÆHo  [m]
            ÆHa  [m]
            ÆGr  [m]
            ÆIn  [°,g,mil]
            ÆMr  [°,g,mil]
            Temp   [°C, °F]
            P      [mbar]
            TempDistLiar  [°C, °F]
            THdist        [°C, °F]
            Temp Safer    [°C,°F]
            Ht Safer      [m]
            OZ [°,g, mil]
            HI [m]
            SDAtm
         */

        MeasurementType MeasurementType { get; }

        MeasurementUnit MeasurementUnit { set; get; }

        bool UsedAsAttribute { get; set; }

        bool UsedAsMeasurement { get; set; }
    }
}
