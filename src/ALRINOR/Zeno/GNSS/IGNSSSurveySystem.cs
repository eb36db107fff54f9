using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.Map;
using System.Threading.Tasks;

namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// GNSS-specific operations; the measured result arrives through
    /// IGNSSSurveySystemEvents.OnPointMeasured.
    /// </summary>
    public interface IGNSSSurveySystem
    {
        /// <summary>
        /// Accesses the marker that is used to indicate the measured point on the map(s)
        /// </summary>
        ISimpleGraphicObject Marker { get; }

        /// <summary>
        /// Initiates a point measuring and notifies when finished
        /// </summary>
        void MeasurePoint();

        /// <summary>
        /// Starts the streaming modus
        /// </summary>
        Task<bool> StartStreaming();

        /// <summary>
        /// Stops the streaming modus
        /// </summary>
        void StopStreaming();
    }
}
