using ALRINOR.Zeno.Geometry;

namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// Defines the events being issued by a survey system
    /// </summary>
    public interface ISurveySystemEvents
    {
        /// <summary>
        /// Fired if position of a survey system has changed
        /// </summary>
        event SurveySystemEvents.OnPositionChangedEventHandler OnPositionChanged;
    }

    /// <summary>
    /// Holds the delegate type only; the class is abstract and never instantiated.
    /// </summary>
    public abstract class SurveySystemEvents
    {
        /// <summary>
        /// Receives the new position of the survey system.
        /// </summary>
        public delegate void OnPositionChangedEventHandler(IPoint NewPos);
    }
}
