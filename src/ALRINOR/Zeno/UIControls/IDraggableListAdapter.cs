/*
 * Declares an adapter with a settable cell position and index-based swap and move operations.
 */
namespace ALRINOR.Zeno.UIControls
{
    public interface IDraggableListAdapter
    {
        int MobileCellPosition { get; set; }

        void SwapItems(int fromIndex, int toIndex);

        void MoveItem(int fromIndex, int toIndex);
    }
}
