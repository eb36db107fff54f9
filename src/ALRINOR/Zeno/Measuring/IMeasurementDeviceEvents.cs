/*
 * COM event source for a measurement device. It reports connection and disconnection, plus two
 * value notifications: one for the whole set of values and one for a single value.
 */
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.Measuring
{
    [ComVisible(true)]
    [Guid("0172A56C-5DE1-40C7-89FC-4BF355EA7326")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IMeasurementDeviceEvents
    {
        event MeasurementDeviceEvents.OnConnectedHandler OnConnected;

        event MeasurementDeviceEvents.OnDisconnectedHandler OnDisconnected;

        event MeasurementDeviceEvents.OnValuesChangedHandler OnValuesChanged;

        event MeasurementDeviceEvents.OnValueChangedHandler OnValueChanged;
    }
}
