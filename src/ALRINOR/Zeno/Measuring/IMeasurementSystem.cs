/*
 * A COM-visible measuring system identified by a Guid, holding its current device and a
 * MeasurePosition flag. Load and Save persist its settings, Activate and Deactivate switch it,
 * IsActive queries its state, and GetDrivers lists its device drivers.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.Measuring
{
    [Guid("1246285E-C6F2-4FE9-967E-F82273C7C3C8")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IMeasurementSystem
    {
        Guid Id { get; }

        string Name { get; }

        string Description { get; }

        IMeasurementDevice Device { get; set; }

        // measure position on even if the button
        bool MeasurePosition { get; set; }

        // stores the settings, methods for ZENO
        void Load();

        void Save();

        bool IsActive();

        void Activate();

        void Deactivate();

        IEnumerable<IMeasurementDeviceDriver> GetDrivers();
    }
}
