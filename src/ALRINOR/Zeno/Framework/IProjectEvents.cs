/*
 * Project lifecycle events for opening, closing, saving and deleting, for an archive run that
 * succeeds, fails or is cancelled, and for a change of spatial reference; the project interface
 * inherits them.
 */
using ALRINOR.Zeno.SpatialReferences;

namespace ALRINOR.Zeno.Framework
{
    public interface IProjectEvents
    {
        event ProjectEvents.OnOpenEventHandler OnOpen;
        event ProjectEvents.OnCloseEventHandler OnClose;
        event ProjectEvents.OnSaveEventHandler OnSave;
        event ProjectEvents.OnDeleteEventHandler OnDelete;
        event ProjectEvents.OnArchivedEventHandler OnArchived;
        event ProjectEvents.OnArchivedErrorEventHandler OnArchivedError;
        event ProjectEvents.OnArchivedCanceledEventHandler OnArchivedCanceled;
        event ProjectEvents.OnSpatialReferenceChangedEventHandler OnSpatialReferenceChanged;
    }
}
