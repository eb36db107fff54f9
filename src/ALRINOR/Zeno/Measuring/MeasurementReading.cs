using System;
using ALRINOR.Zeno.Devices;
using System.Diagnostics.CodeAnalysis;

namespace ALRINOR.Zeno.Measuring
{
    [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed. Suppression is OK here.")]
    public class MeasurementReading : IReading
    {
        /// <summary>
        /// ctor
        /// </summary>
        public MeasurementReading()
        {
        }

        public object Value { get; set; }

        /// <summary>
        /// UTC!
        /// </summary>
        public DateTime TimeStamp { get; set; }

        public IReadingDefinition Definition { get; set; }

        /// <summary>
        /// Converts the value to the target unit
        /// </summary>
        /// <param name="eTgtUnit">target unit</param>
        /// <returns>converted value</returns>
        public double ConvertTo(MeasurementUnit eTgtUnit)
        {
            return Devices.Utilities.ConvertValue(System.Convert.ToDouble(Value), Definition.MeasurementUnit, eTgtUnit);
        }

    }
}
