/*
 * COM event source for a measuring system that reports when it is activated or deactivated and
 * when its values change.
 */
using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.Measuring
{
    [Guid("74344C80-B14D-4F3A-A295-0ADD25FFFF2A")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IMeasurementSystemEvents
    {
        event MeasurementSystemEvents.OnActivatedHandler OnActivated;

        event MeasurementSystemEvents.OnDeactivatedHandler OnDeactivated;

        event MeasurementSystemEvents.OnValuesChangedHandler OnValuesChanged;
    }
}
