/*
 * Adapter that reorders its ItemsSource in place for a draggable list and tracks where the dragged
 * cell sits. Both methods need ItemsSource to implement IList. SwapItems also records the new
 * position and notifies the list. MoveItem does neither, so its caller must refresh the views.
 */
using System.Collections;
using System.Collections.Generic;
using Android.App;
using MvvmCross.Binding.Droid.Views;

namespace ALRINOR.Zeno.UIControls.Platform.Android
{
    public class DraggableListAdapter : MvxAdapter, IDraggableListAdapter
    {
        public int MobileCellPosition{ get; set;}
        private Activity context;

        public DraggableListAdapter(Activity context) : base(context)
        {
            this.context = context;

            // int.MinValue marks that no cell is being dragged; DraggableListView resets it to
            // this value when a drag ends.
            MobileCellPosition = int.MinValue;
        }

        /// <summary>
        /// Works as remove-then-insert, not a true exchange. For example, [a,b,c,d] with (0,2)
        /// gives [b,c,a,d]; only adjacent indexes give a plain swap.
        /// </summary>
        public void SwapItems(int indexOne, int indexTwo)
        {
            var source = ItemsSource as IList;

            // Execute swap directly on ItemSource
            var item = source[indexOne];
            source.Remove(item);
            source.Insert(indexTwo, item);

            MobileCellPosition = indexTwo;
            NotifyDataSetChanged();
        }

        public void MoveItem(int fromIndex, int toIndex)
        {
            var source = ItemsSource as IList;

            var item = source[fromIndex];
            source.Remove(item);
            source.Insert(toIndex, item);
        }
    }
}
