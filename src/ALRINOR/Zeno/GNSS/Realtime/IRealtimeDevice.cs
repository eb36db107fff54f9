/*
 * A correction device that joins a device connection with a source connection. It connects and
 * disconnects, and it inherits the connection and correction-data events.
 */
namespace ALRINOR.Zeno.GNSS.Realtime
{
    internal interface IRealtimeDevice : IRealtimeDeviceEvents
    {
        string Name { get; }

        string Description { get; }

        IRealtimeDeviceConnection DeviceConnection { get; set; }

        IRealtimeSourceConnection SourceConnection { get; set; }

        void Connect();

        void Disconnect();

        bool IsConnected();
    }
}
