/*
 * Contract for a mobile phone device: a fixed GUID identity, delete and read-only flags, its AT
 * command set, serial port settings, realtime device type, and PIN and PUK strings.
 */
using ALRINOR.Zeno.GNSS.Realtime;
using ALRINOR.Zeno.Ports;
using System;

namespace ALRINOR.Zeno.Devices
{
    internal interface IMobilePhone
    {
        Guid ID { get; }
        bool CanDelete { get; set; }
        bool IsReadOnly { get; set; }

        ATCommands Commands { get; set; }
        ISerialPort CommunicationSettings { get; set; }
        RealtimeDeviceType DeviceType { get; set; }
        string PIN { get; set; }
        string PUK { get; set; }
    }
}
