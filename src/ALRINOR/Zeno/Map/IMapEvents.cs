/*
 * Events for layers that are added, inserted, removed, changed or moved in the map.
 */
namespace ALRINOR.Zeno.Map
{
    public interface IMapEvents
    {
        event MapEvents.OnLayerAddedEventHandler OnLayerAdded;
        event MapEvents.OnLayerInsertedEventHandler OnLayerInserted;
        event MapEvents.OnLayerRemovedEventHandler OnLayerRemoved;
        event MapEvents.OnLayerChangedEventHandler OnLayerChanged;
        event MapEvents.OnLayerMovedEventHandler OnLayerMoved;
    }
}
