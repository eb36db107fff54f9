/*
 * COM callback interface through which a virtual port signals that data has arrived, without
 * passing the data itself.
 */
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.Ports
{
    [ComVisible(true)]
    [Guid("B52ED849-F1E8-4551-AF14-FD5A9ED50DB7")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface _IVirtualPortEvents
    {
        void DataReceived();
    }
}
