using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.Measuring
{
    [ComVisible(true)]
    [Guid("5BFCA23B-7355-4387-A295-A871CC2EB5AE")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IMeasurementDeviceCapabilities
    {
        /// <summary>
        /// The units of StreamingInterval are not set by this contract.
        /// </summary>
        double StreamingInterval { get; }

        // Triggering Capabilities
        MeasurementTriggeringCapability TriggeringCapability { get; }

        // All supported Values like HorizAngle, VertAngle and so on
        IEnumerable<IReadingDefinition> SupportedValues { get; }

        // Available categories. A device can support one category and the supported values of the category has to
        // match with the supported values from SupportedValues.
        // The value is only set and read by the device driver - SetCapabilities method!
        IEnumerable<IReadingCategory> SupportedCategories { get; }
    }
}
