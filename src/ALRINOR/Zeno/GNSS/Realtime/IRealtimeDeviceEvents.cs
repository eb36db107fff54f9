/*
 * Event source for the life cycle of a realtime device. It reports connecting and connected, a
 * connection error, disconnecting and disconnected, and correction data received or lost.
 */
namespace ALRINOR.Zeno.GNSS.Realtime
{
    internal interface IRealtimeDeviceEvents
    {
        event RealtimeDeviceEvents.OnConnectingEventHandler OnConnecting;
        event RealtimeDeviceEvents.OnConnectedEventHandler OnConnected;
        event RealtimeDeviceEvents.OnConnectionErrorEventHandler OnConnectionError;
        event RealtimeDeviceEvents.OnDisconnectingEventHandler OnDisconnecting;
        event RealtimeDeviceEvents.OnDisconnectedEventHandler OnDisconnected;
        event RealtimeDeviceEvents.OnCorrectionDataLostEventHandler OnCorrectionDataLost;
        event RealtimeDeviceEvents.OnCorrectionDataReceivedEventHandler OnCorrectionDataReceived;
    }
}
