using System;
using System.Runtime.InteropServices;
using ALRINOR.Zeno.Ports;

namespace ALRINOR.Zeno.Measuring
{
    /// <summary>
    /// Id is a GUID that must be unique among drivers.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("440F7A74-AA72-4207-A64F-F5BEA8A95FBC")]
    public interface IMeasurementDeviceDriver
    {
        // uniquely identifies the driver with its guid
        Guid Id { get; }

        IMeasurementSystem MeasurementSystem { get; }

        // Create and Returns a new measurement device
        IMeasurementDevice CreateDevice();

        /// <summary>
        /// These flags describe which side starts pairing and connection, so that callers can
        /// choose a workflow.
        /// </summary>
        bool HasBuiltInSensor();

        bool SensorInitiatesPairing();

        bool SensorInitiatesConnection();

        /// <summary>
        /// Checks whether the device is supported or not.
        /// </summary>
        /// <param name="strName">Name of the device.</param> 
        /// <param name="port">Port object having configuration settings like baud-rate.</param>
        bool IsDeviceSupported(string strName, IVirtualPort port);
    }
}
