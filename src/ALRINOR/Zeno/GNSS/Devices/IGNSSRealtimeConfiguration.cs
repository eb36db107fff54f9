/*
 * Holds realtime correction settings: reference station ID and position, network type, data format
 * and operation mode. An ApplyConfiguration method is declared apart from the setters.
 */
using ALRINOR.Zeno.GNSS.Realtime;

namespace ALRINOR.Zeno.GNSS.Devices
{
    internal interface IGNSSRealtimeConfiguration
    {
        string ReferenceStationID { get; set; }

        RTKNetworkType NetworkType { get; set; }

        RTKDataFormat RealtimeDataFormat { get; set; }

        GNSSDeviceOperationMode OperationMode { get; set; }

        IGNSSPosition ReferenceStationPosition { get; set; }

        void ApplyConfiguration();
    }
}
