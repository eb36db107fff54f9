/*
 * Direction of a Bluetooth link: Incoming is 0 and Outgoing is 1.
 */
namespace ALRINOR.Zeno.Ports
{
    public enum BluetoothConnectionType
    {
        Incoming,
        Outgoing
    }
}
