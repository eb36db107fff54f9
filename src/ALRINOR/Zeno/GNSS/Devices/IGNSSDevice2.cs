/*
 * Extends the GNSS device and survey device contracts for COM clients with one extra read-only
 * member, the supported output data rate.
 */
using System.Runtime.InteropServices;
using ALRINOR.Zeno.GNSS.Realtime;

namespace ALRINOR.Zeno.GNSS.Devices
{
    [ComVisible(true)]
    [Guid("251CCED8-73ED-46BA-AC46-CD062DA65EAF")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IGNSSDevice2 : IGNSSDevice, ISurveyDevice
    {
        OutputDataRate SupportedDataRate { get; }
    }
}
