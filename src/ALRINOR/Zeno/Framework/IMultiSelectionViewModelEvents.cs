/*
 * Events for when a multi-selection starts and when the selection changes.
 */
namespace ALRINOR.Zeno.Framework
{
    public interface IMultiSelectionViewModelEvents
    {
        event MultiSelectionViewModelEvents.OnSelectionStartedEventHandler OnSelectionStarted;
        event MultiSelectionViewModelEvents.OnSelectionChangedEventHandler OnSelectionChanged;
    }
}
