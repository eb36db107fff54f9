/*
 * Declares a dual COM interface for the antenna configuration. It pairs a capability flag and the
 * current configuration with a method that takes the target type and two unsigned key values.
 */
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.GNSS.Devices
{
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("3B2CC6FF-F8AC-43D2-9400-2800A6A423C2")]
    public interface IAlrinorAntennaConfiguration
    {
        bool CanConfigureAntennaType { get; }

        AlrinorAntennaConfigType AlrinorAntennaConfiguration { get; }

        void ConfigureAlrinorAntenna(AlrinorAntennaConfigType eType,
                                   uint ulKey1,
                                   uint ulKey2);
    }
}
