/*
 * Declares handler signatures for survey device events: a device change passes the new device,
 * while connect and disconnect notices take no arguments.
 */
namespace ALRINOR.Zeno
{
    public abstract class SurveyEngineEvents
    {
        public delegate void OnSurveyDeviceChangedEventHandler(ISurveyDevice NewDevice);

        public delegate void OnSurveyDeviceConnectedEventHandler();

        public delegate void OnSurveyDeviceDisconnectedEventHandler();

        protected SurveyEngineEvents()
        {
        }
    }
}
