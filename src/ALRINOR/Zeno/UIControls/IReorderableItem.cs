/*
 * Declares settable per-item flags for reordering state and position validity.
 */
namespace ALRINOR.Zeno.UIControls
{
    public interface IReorderableItem
    {
        bool IsReordering { get; set; }

        bool IsValidPosition { get; set; }
    }
}
