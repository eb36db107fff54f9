using ALRINOR.Zeno.Geometry;

namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// Events of a GNSS source; single measurements started by MeasurePoint report through here.
    /// </summary>
    public interface IGNSSSurveySystemEvents
    {
        /// <summary>
        /// fired if a new point has been measured
        /// </summary>
        event GNSSSurveySystemEvents.OnPointMeasuredEventHandler OnPointMeasured;
    }

    public abstract class GNSSSurveySystemEvents
    {
        /// <summary>
        /// Receives the full GNSS position of the measured point.
        /// </summary>
        public delegate void OnPointMeasuredEventHandler(IGNSSPosition pos);
    }
}
