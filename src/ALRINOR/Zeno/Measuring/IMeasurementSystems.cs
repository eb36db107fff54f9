using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.Measuring
{
    /// <summary>
    /// GetDrivers filters drivers for one system from SupportedSystems.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("E3371DDF-077A-4ECD-BC21-9DE546BE7128")]
    public interface IMeasurementSystems
    {
        // returns all supported Measuring Systems like Electronic Distance Meter
        // and so on
        IEnumerable<IMeasurementSystem> SupportedSystems { get; }

        // returns all available drivers for the MeasurementSystem
        IEnumerable<IMeasurementDeviceDriver> GetDrivers(IMeasurementSystem System);
    }
}
