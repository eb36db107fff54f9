/*
 * Internal Bluetooth port state: the device address as a long, the channel, a native handle, the
 * connection direction, and formatting of the address as text.
 */
using System;

namespace ALRINOR.Zeno.Ports
{
    internal interface IBluetoothPort
    {
        long Address { get; set; }
        int Channel { get; set; }
        IntPtr Handle { get; set; }
        BluetoothConnectionType ConnectionType { get; }
        string ConnertAddressToString();
    }
}
