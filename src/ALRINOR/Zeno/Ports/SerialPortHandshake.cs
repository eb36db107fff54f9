/*
 * Flow control choices for a serial port: none, software, hardware or both, numbered from 0.
 */
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.Ports
{
    [ComVisible(true)]
    [Guid("A2A4A656-F149-43CB-BC40-E6C25694338B")]
    public enum SerialPortHandshake
    {
        None,
        XOnXOff,
        RequestToSend,
        RequestToSendXOnXOff
    }
}
