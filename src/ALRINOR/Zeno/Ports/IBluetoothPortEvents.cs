/*
 * Bluetooth port notifications for connecting, disconnecting and losing the connection, each with
 * its own delegate type.
 */
namespace ALRINOR.Zeno.Ports
{
    public interface IBluetoothPortEvents
    {
        event BluetoothPortEvents.OnConnectedEventHandler OnConnected;
        event BluetoothPortEvents.OnDisconnectedEventHandler OnDisconnected;
        event BluetoothPortEvents.OnConnectionLostEventHandler OnConnectionLost;
    }
}
