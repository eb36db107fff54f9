using System.Threading.Tasks;

namespace ALRINOR.Zeno.UIControls
{
    /// <summary>
    /// Expected call order: CanStartReorder, then StartReorder, then TryReorder repeatedly while
    /// dragging. When the item is released, CanAccept is called and, only if it returns true,
    /// Accept follows. EndReorder comes last whether or not the move was accepted.
    /// </summary>
    public interface IReorderable
    {
        /// <summary>
        /// Reordering on android works for example this way:
        /// Listview is a square element, and a list item is covering it 
        /// by the whole surface except of the scrollbar (which is only 10dp).
        /// When it is covering it, it works.
        /// When left 10 dp empty, it will not work anymore. So we have to create the illusion
        /// of coverage by normal items. To be able to generate items, we need IList somewhere in the
        /// tree.
        /// </summary>
        void Poke(object child);

        /// <summary>
        /// Returns true, if the user can reorder the item. You have to take care about current or historical feature or project
        /// only.
        /// </summary>
        bool CanStartReorder(object selectedItem);

        /// <summary>
        /// Start reorder. 
        /// </summary>
        void StartReorder(object selectedItem);

        /// <summary>
        /// Called when the reordered child reaches the potential new position, in a item "before" another item.
        /// If the reorder is accepted, there will be a call to Accept method. Otherwise, the UI will be rolled
        /// back on the original position.
        /// </summary>
        /// <param name="selectedItem">The Item intended to reorder</param>
        /// <param name="itemBefore">The item before the reordered item</param>
        bool TryReorder(object selectedItem, object itemBefore);

        /// <summary>
        /// Returns true, if you accept the reorder. Then the Accept() method will be called after the user
        /// releases the moved item. If no, the UI will be rolled back in the original position.
        /// </summary>
        bool CanAccept(object selectedItem, object otherItem);

        /// <summary>
        /// Moves the reordered item
        /// </summary>
        Task<bool> Accept(object selectedItem, object otherItem);

        /// <summary>
        /// Call when the UI finished all actions, so that you can do everything what you need to do
        /// after finish of the reordering. Like clean up something in your interface, proj service, ...
        /// </summary>
        void EndReorder();
    }
}
