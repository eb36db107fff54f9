using ALRINOR.Zeno.Disto.Devices;
using ALRINOR.Zeno.SurveyComputations;

namespace ALRINOR.Zeno.Disto
{
    /// <summary>
    /// Survey engine DISTO events interface 
    /// </summary>
    public abstract class SurveyEngineDistoEvents
    {
        /// <summary>
        /// Abstract with a protected constructor and no members, it only groups the delegate types
        /// used by SurveyEngineDisto's events. OnSearchCompleted may receive an empty list when the
        /// UDP connection fails, and OnPointMeasured receives a measurement built from horizontal
        /// angle, vertical angle and distance.
        /// </summary>
        protected SurveyEngineDistoEvents()
        {
        }

        /// <summary>
        /// This event is fired when the search process has completed
        /// </summary>
        /// <param name="devices">List of all found devices</param>
        public delegate void OnSearchCompletedEventHandler(System.Collections.Generic.List<IDistoDevice> devices);



        /// <summary>
        /// This event is fired when the search process found a new device
        /// </summary>
        /// <param name="device">New found device</param>
        public delegate void OnNewDeviceFoundEventHandler(IDistoDevice device);



        /// <summary>
        /// This event is fired when the setup process has completed
        /// </summary>
        public delegate void OnSetupCompletedEventHandler();



        /// <summary>
        /// This event is fired when the setup process has been created
        /// </summary>
        public delegate void OnSetupCreateEventHandler();



        /// <summary>
        /// This event is fired when a new point has been measured
        /// </summary>
        /// <param name="tpsMeas">Measurement with horizontal angle, vertical angle and distance</param>
        /// <param name="bmpImage">Image of the measurement</param>
        public delegate void OnPointMeasuredEventHandler(ITPSMeasurement tpsMeas, byte[] bmpImage);
    }
}
