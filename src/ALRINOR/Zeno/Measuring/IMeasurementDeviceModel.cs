/*
 * Describes a measurement device model by name, description and manufacturer, and links to the
 * capabilities that model declares.
 */
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.Measuring
{
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("C8C0F8C9-F898-42B4-9BE5-1C8A1BE12820")]
    public interface IMeasurementDeviceModel
    {
        string Name { get; }

        string Description { get; }

        string Manufacturer { get; }

        IMeasurementDeviceCapabilities Capabilities { get; }
    }
}
