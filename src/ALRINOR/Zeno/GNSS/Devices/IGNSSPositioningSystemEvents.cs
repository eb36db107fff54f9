/*
 * Declares the COM event source for the positioning system. It announces new positions, loss of
 * position, and changes to antenna height, DOP values, position accuracy and solution type, each
 * through a delegate type nested in GNSSPositioningSystemEvents.
 */
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.GNSS.Devices
{
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("7427C0FA-B481-4FED-B183-740A92CEF836")]
    [ComVisible(true)]
    public interface IGNSSPositioningSystemEvents
    {
        event GNSSPositioningSystemEvents.OnNewPositionEventHandler OnNewPosition;

        event GNSSPositioningSystemEvents.OnAntennaHeightChangedEventHandler OnAntennaHeightChanged;

        event GNSSPositioningSystemEvents.OnPositionLostEventHandler OnPositionLost;

        event GNSSPositioningSystemEvents.OnDOPValuesChangedEventHandler OnDOPValuesChanged;

        event GNSSPositioningSystemEvents.OnPositionAccuracyChangedEventHandler OnPositionAccuracyChanged;

        event GNSSPositioningSystemEvents.OnPositionTypeChangedEventHandler OnPositionTypeChanged;
    }
}
