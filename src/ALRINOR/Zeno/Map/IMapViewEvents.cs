/*
 * Events for changes to the map view's extent or device frame, for renderer initialization, and
 * for pointer down, move and up input.
 */
namespace ALRINOR.Zeno.Map
{
    public interface IMapViewEvents
    {
        event MapViewEvents.OnExtentChangedEventHandler OnExtentChanged;
        event MapViewEvents.OnDeviceFrameChangedEventHandler OnDeviceFrameChanged;
        event MapViewEvents.OnRendererInitializedEventHandler OnRendererInitialized;
        event MapViewEvents.OnPointerUpEventHandler OnPointerUp;
        event MapViewEvents.OnPointerDownEventHandler OnPointerDown;
        event MapViewEvents.OnPointerMoveEventHandler OnPointerMove;
    }
}
