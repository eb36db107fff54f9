/*
 * Lets subscribers hear when streaming starts or stops, and when the active features or the active
 * position change.
 */
using Android.Graphics;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.GeoDatabase;

namespace ALRINOR.Zeno.Framework
{
    public interface IFeatureEditorEvents
    {
        event FeatureEditorEvents.OnStreamingStartedEventHandler OnStreamingStarted;
        event FeatureEditorEvents.OnStreamingStoppedEventHandler OnStreamingStopped;
        event FeatureEditorEvents.OnActiveFeaturesChangedEventHandler OnActiveFeaturesChanged;
        event FeatureEditorEvents.OnActivePositionChangedEventHandler OnActivePositionChanged;
    }
}
