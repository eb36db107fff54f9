/*
 * Parity options for a serial port, numbered implicitly with None = 0.
 */
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.Ports
{
    [ComVisible(true)]
    [Guid("9F284EC4-0F8D-49F1-90F5-3DFCFA2622FE")]
    public enum SerialPortParity
    {
        None,
        Odd,
        Even,
        Mark,
        Space
    }
}
