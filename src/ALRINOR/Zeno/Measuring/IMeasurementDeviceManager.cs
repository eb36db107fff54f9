using ALRINOR.Zeno.Framework;

namespace ALRINOR.Zeno.Measuring
{
    /// <summary>
    /// Interface for a search engine for MeasurementSystems, usually distanceometers.
    /// </summary>
    public interface IMeasurementDeviceManager : System.IDisposable
    {
        /// <summary>
        /// Start searching asynchronously for measurement systems.
        /// </summary>
        void SearchSensors(IMeasurementSystem system);

        /// <summary>
        /// Stop searching devices
        /// </summary>
        void StopSearch();
        
        /// <summary>
        /// Attempt to establish a connection to the sensors.
        /// </summary>
        void Connect();

        /// <summary>
        /// Disconnect
        /// </summary>
        void Disconnect();
    }
}
