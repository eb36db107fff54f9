/*
 * Declares the application's events for project changes and for survey systems being activated or
 * deactivated. The matching delegate types are nested in an abstract class that holds nothing
 * else.
 */
namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// Interface for accessing the events of the ZenoMobile application
    /// </summary>
    public interface IZenoMobileApplicationEvents
    {
        event ZenoMobileApplicationEvents.OnProjectChangedEventHandler OnProjectChanged;

        event ZenoMobileApplicationEvents.OnSurveySystemActivatedEventHandler OnSurveySystemActivated;
        event ZenoMobileApplicationEvents.OnSurveySystemDeactivatedEventHandler OnSurveySystemDeactivated;
    }

    public abstract class ZenoMobileApplicationEvents
    {
        /// <summary>
        /// The argument is named for the previous project, so handlers that need the new one read
        /// it from the application.
        /// </summary>
        public delegate void OnProjectChangedEventHandler(IProject oldPrj);
        public delegate void OnSurveySystemActivatedEventHandler(ISurveySystem System);
        public delegate void OnSurveySystemDeactivatedEventHandler(ISurveySystem System);
    }
}
