/*
 * List view that lets the user long-press a row and drag a bitmap snapshot of it, the hover cell,
 * to reorder the adapter's ItemsSource, with an optional IReorderable consulted at each stage.
 * OnTouchEvent feeds every event to a GestureDetector. Down stores the origin, then OnLongPress
 * captures the row and builds two bitmaps. Each Move offsets the hover cell, scrolls at the edges,
 * snaps to a neighbor and runs HandleCellSwitch, which either animates a swap with a neighbor or
 * records a drop target. Up runs TouchEventsEnded, which may move the item back, asks for Accept,
 * and animates the hover cell into its row. The ids in the fields are used directly as ItemsSource
 * indexes.
 */
using System;
using System.Collections;
using System.Linq;
using Android.Animation;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using log4net;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Platform.Platform;
using static Android.Animation.ValueAnimator;
using static Android.Views.GestureDetector;

namespace ALRINOR.Zeno.UIControls.Platform.Android
{
    public class DraggableListView : MvxListView, ITypeEvaluator, IOnGestureListener
    {
        /// <summary>
        /// Border stroke width, in pixels, drawn around both hover bitmaps.
        /// </summary>
        const int LINE_THICKNESS = 2;
        /// <summary>
        /// Sentinel for "none"; it is shared by item ids, positions and touch coordinates.
        /// </summary>
        const int INVALID_ID = -1, INVALID_POINTER_ID = -1;
        private static ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// True from a successful long press until touch end or cancel; only while it is set does
        /// Move drag the cell instead of letting the list handle the event.
        /// </summary>
        private bool mCellIsMobile;
        /// <summary>
        /// mMobileItemId follows the dragged item's current slot as it switches places;
        /// mMobileItemIdOnDragStart keeps its first slot so an invalid or rejected drop can move it
        /// back; above and below hold the neighbor slots.
        /// </summary>
        private long mAboveItemId = INVALID_ID, mMobileItemId = INVALID_ID, mMobileItemIdOnDragStart = INVALID_ID, mBelowItemId = INVALID_ID;
        /// <summary>
        /// Row the drag settles into; HandleHoverAnimationEnd and TouchEventsCancelled set it
        /// visible again.
        /// </summary>
        private View mobileView;
        private View mSelectedView;
        /// <summary>
        /// Data item being dragged; every IReorderable call and the IReorderableItem flags use it.
        /// </summary>
        private object mSelectedItem;
        /// <summary>
        /// Item under the hover cell that Reorderable.CanAccept approved; while set, Move snaps
        /// onto neighbors and release calls Reorderable.Accept instead of animating.
        /// </summary>
        private object m_DropTarget;
        private int mLastEventY = INVALID_ID;
        /// <summary>
        /// Position of the last Down; OnLongPress finds the row from it, and every Move measures
        /// deltaY from mDownY.
        /// </summary>
        private int mDownY = INVALID_ID, mDownX = INVALID_ID;
        private Rect mHoverCellCurrentBounds = null;
        private int mLineHeight=0;
        /// <summary>
        /// The row's rectangle when the drag began; each Move offsets the hover cell from it, never
        /// from the last position.
        /// </summary>
        private Rect mHoverCellOriginalBounds;
        private BitmapDrawable mSnappedCell = null;
        /// <summary>
        /// Two versions of the same snapshot; HoverCell picks the snapped one whenever m_bSnapped
        /// is set, and both are null outside a drag.
        /// </summary>
        private BitmapDrawable mValidHoverCell = null;
        private bool m_bSnapped = false;
        private int mActivePointerId = INVALID_POINTER_ID;
        private bool mIsCurrentCellPositionValid;

        /// <summary>
        /// Set by OnLongPress and cleared on the first Move beyond 5 px, so
        /// Reorderable.StartReorder runs once per drag.
        /// </summary>
        private bool m_IsPressedBeforeDragging;
        public event EventHandler IsPressedBeforeDraggingChanged;

        /// <summary>
        /// Set while a neighbor swap animates; HandleCellSwitch returns early until it clears, so
        /// only one swap runs at a time.
        /// </summary>
        private bool m_IsAnimationRunning;

        public event EventHandler DragEnded;

        bool _reorderingEnabled = true;
        /// <summary>
        /// Only adds or removes the HandleItemLongClick subscription; OnLongPress, which starts the
        /// drag, checks LongClickable instead. The constructor already subscribes, and each
        /// assignment of true adds one more subscription.
        /// </summary>
        public bool ReorderingEnabled
        {
            get
            {
                return _reorderingEnabled;
            }
            set
            {
                if (!value)
                {
                    this.ItemLongClick -= HandleItemLongClick;
                }
                else
                {
                    this.ItemLongClick += HandleItemLongClick;
                }

                _reorderingEnabled = value;
            }
        }


        /// <summary>
        /// Optional; each use is null-checked, and without it no drop target is ever recorded
        /// because CanAccept counts as false.
        /// </summary>
        public IReorderable Reorderable { get; set; }

        private GestureDetector dectector;

        /// <summary>
        /// The context is cast to Activity for the adapter, so this view must be inflated with an
        /// Activity context.
        /// </summary>
        public DraggableListView(Context context, IAttributeSet attrs) : base(context, attrs, new DraggableListAdapter((Activity)context))
        {
            init(context);
        }

        /// <summary>
        /// The detector has this view as its listener, so OnLongPress fires from events that
        /// OnTouchEvent forwards; each extra call adds another pair of item handlers.
        /// </summary>
        public void init(Context context)
        {
            dectector = new GestureDetector(this);
            this.ItemLongClick += HandleItemLongClick;
            this.ItemClick += DraggableListView_ItemClick;
        }

        private void DraggableListView_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Uses the bound view's DataContext, and reads ItemsSource at the clicked position
            // when the row is not an MvvmCross item view.
            var itemViewData = (e.View as MvxBaseListItemView)?.DataContext;
            if (itemViewData == null)
                itemViewData = ((IList)(Adapter as MvxAdapter).ItemsSource)[e.Position];

            Reorderable?.Poke(itemViewData);
        }

        private void HandleItemLongClick(object sender, ItemLongClickEventArgs e)
        {
            var itemViewData = (e.View as MvxBaseListItemView)?.DataContext;
            if (itemViewData == null)
                itemViewData = ((IList)(Adapter as MvxAdapter).ItemsSource)[e.Position];

            // Permission is asked for mSelectedItem, the item OnLongPress captured, while Poke
            // gets the pressed row's item; a refusal or a missing Reorderable ends the touch.
            if (Reorderable?.CanStartReorder(mSelectedItem) ?? false)
            {
                Reorderable?.Poke(itemViewData);
            }
            else
            {
                TouchEventsEnded();
            }
        }

        private void HandleHoverAnimatorUpdate(object sender, AnimatorUpdateEventArgs e)
        {
            // Each animation frame redraws, so DispatchDraw paints the hover cell at its animated
            // bounds.
            Invalidate();
        }

        private void HandleHoverAnimationStart(object sender, EventArgs e)
        {
            // The list ignores touches while the hover cell settles.
            Enabled = false;
        }

        private void HandleHoverAnimationEnd(object sender, EventArgs e)
        {
            mAboveItemId = INVALID_ID;
            mMobileItemId = INVALID_ID;
            mMobileItemIdOnDragStart = INVALID_ID;
            mBelowItemId = INVALID_ID;
            // Clearing both bitmaps makes HoverCell null, so the Invalidate below stops drawing
            // the snapshot.
            mSnappedCell = null;
            mValidHoverCell = null;
            Enabled = true;
            Invalidate();

            if (mobileView != null)
            {
                mobileView.Visibility = ViewStates.Visible;
            }

            if (DragEnded != null)
                DragEnded(this, EventArgs.Empty);

            if (mSelectedItem is IReorderableItem)
                ((IReorderableItem)mSelectedItem).IsReordering = false;

            Reorderable?.EndReorder();
        }

        #region IOnGestureListener implementation

        /// <summary>
        /// OnTouchEvent discards the detector's return value, so these results do not affect event
        /// handling.
        /// </summary>
        public bool OnDown(MotionEvent e)
        {
            return true;
        }

        public bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
        {
            return false;
        }

        public bool OnSingleTapUp(MotionEvent e)
        {
            return false;
        }

        /// <summary>
        /// The detector fires this after the long-press delay, by which time the Down case has
        /// stored mDownX and mDownY; any exception is logged and no drag starts.
        /// </summary>
        public void OnLongPress(MotionEvent e)
        {
            try
            {
                var adapter = Adapter as DraggableListAdapter;

                // Find index of point being touched
                int position = PointToPosition(mDownX, mDownY);
                // With a non-IList ItemsSource the null count compares false, so that check
                // passes.
                if (position < 0 || !LongClickable || (ItemsSource as IList)?.Count < 2)
                {
                    return;
                }

                // Needs two visible children; with one, GetChildAt(1) is null and the catch below
                // ends the attempt.
                mLineHeight = GetChildAt(1).Top - GetChildAt(0).Top;
                // Adapter position to child index, e.g. position 12 with first visible 10 is child
                // 2.
                int itemNum = (position) - FirstVisiblePosition;

                View selectedView = GetChildAt(itemNum);

                // Get the item being touched
                mMobileItemId = Adapter.GetItemId(position);
                mMobileItemIdOnDragStart = mMobileItemId;

                mIsCurrentCellPositionValid = true;

                // Build hover and snap images
                SetHoverViews(selectedView);

                selectedView.Visibility = ViewStates.Visible;

                mSelectedView = selectedView;
                // The id is used as a list index, so this depends on the adapter's ids being
                // positions.
                mSelectedItem = (adapter.ItemsSource as IList)[(int)mMobileItemId];

                if (mSelectedItem is IReorderableItem)
                    (mSelectedItem as IReorderableItem).IsReordering = true;

                mCellIsMobile = true;

                UpdateNeighborViewsForID(mMobileItemId);

                m_IsPressedBeforeDragging = true;
            }
            catch(Exception ee)
            {
                log.Error(ee);
            }
        }

        #endregion

        #region IOnGestureListener implementation

        public bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY)
        {
            return false;
        }

        public void OnShowPress(MotionEvent e)
        {
        }

        #endregion

        private BitmapDrawable HoverCell
        {
            get
            {
                // Null when both bitmaps are cleared, which is how drawing and dragging stop.
                return !m_bSnapped ? mValidHoverCell : mSnappedCell;
            }
        }


        /// <summary>
        /// Creates the hover cell with the appropriate bitmap and of appropriate
        ///size. The hover cell's BitmapDrawable is drawn on top of the bitmap every
        ///single time an invalidate call is made.
        /// </summary>
        private void SetHoverViews(View v)
        {
            int w = v.Width;
            int h = v.Height;
            int top = v.Top;
            int left = v.Left;
            // Both drawables start exactly on the row's bounds; the snapped one differs only by
            // its grey overlay.
            mHoverCellOriginalBounds = new Rect(left, top, left + w, top + h);
            mHoverCellCurrentBounds = new Rect(mHoverCellOriginalBounds);

            var bitmap = GetBitmapWithBorder(v, 0);
            mValidHoverCell = new BitmapDrawable(this.Resources, bitmap);
            mValidHoverCell.SetBounds(left, top, left + w, top + h);

            bitmap = GetBitmapWithBorder(v, 1);
            mSnappedCell = new BitmapDrawable(this.Resources, bitmap);
            mSnappedCell.SetBounds(left, top, left + w, top + h);
        }

        private Bitmap GetBitmapWithBorder(View v, int index)
        {
            Bitmap bitmap = GetBitmapFromView(v);
            Canvas can = new Canvas(bitmap);

            Rect rect = new Rect(0, 0, bitmap.Width, bitmap.Height);

            Paint paint = new Paint();
            paint.SetStyle(Paint.Style.Stroke);
            paint.StrokeWidth = LINE_THICKNESS;
            paint.Color = Color.Black;

            can.DrawBitmap(bitmap, 0, 0, null);
            can.DrawRect(rect, paint);

            // Index 0 gets only the black border. Index 1 also gets a half-transparent grey fill
            // inset 2 px; any larger index would get half-transparent black.
            if (index > 0)
            {
                rect = new Rect(2, 2, bitmap.Width - 2, bitmap.Height - 2);
                paint.SetStyle(Paint.Style.Fill);
                paint.Color = Color.Argb(128, index == 1 ? 128 : 0, index == 1 ? 128 : 0, index == 1 ? 128 : 0);
                can.DrawRect(rect, paint);
            }

            return bitmap;
        }

        private static Bitmap GetBitmapFromView(View v)
        {
            try
            {
                // The snapshot matches the view's size; a view with zero width or height makes
                // CreateBitmap throw, and null is returned.
                Bitmap bitmap = Bitmap.CreateBitmap(v.Width, v.Height, Bitmap.Config.Argb8888);
                Canvas canvas = new Canvas(bitmap);
                v.Draw(canvas);
                return bitmap;
            }
            catch(Exception ex)
            {
                log.Error(ex);
            }

            return null;
        }

        //sets the above and below view, corresponding to the original
        private void UpdateNeighborViewsForID(long itemID)
        {
            int position = GetPositionForID(itemID);

            // No range check; a missing neighbor later resolves to no visible row, because
            // GetViewForID returns null for ids it cannot find on screen.
            mAboveItemId = Adapter.GetItemId(position - 1);
            mBelowItemId = Adapter.GetItemId(position + 1);
        }

        /// <summary>
        /// Returns the appropriate view for the corresponding item ID
        /// </summary>
        public View GetViewForID(long itemID)
        {
            int firstVisiblePosition = FirstVisiblePosition;
            // Only on-screen children are searched, so an item scrolled out of view gives null.
            for (int i = 0; i < ChildCount; i++)
            {
                View v = GetChildAt(i);

                int position = firstVisiblePosition + i;
                long id = Adapter.GetItemId(position);

                if (id == itemID)
                {
                    return v;
                }
            }

            return null;
        }

        public int GetPositionForID(long itemID)
        {
            View v = GetViewForID(itemID);

            return v == null ? INVALID_ID : GetPositionForView(v);
        }

        protected override void DispatchDraw(Canvas canvas)
        {
            base.DispatchDraw(canvas);

            // Drawn after the children, so the snapshot floats above the rows.
            if (HoverCell != null)
                HoverCell.Draw(canvas);
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            try
            {
                // Runs before the switch so the long-press timer sees every event.
                dectector.OnTouchEvent(e);

                switch (e.Action)
                {
                    case MotionEventActions.Down:
                        // Remember our initial down event location.
                        mDownX = (int)e.GetX();
                        mDownY = (int)e.GetY();

                        mActivePointerId = e.GetPointerId(0);

                        break;
                    case MotionEventActions.Move:
                        if (mActivePointerId != INVALID_POINTER_ID)
                        {
                            int pointerIndex = e.FindPointerIndex(mActivePointerId);

                            mLastEventY = (int)e.GetY(pointerIndex);
                            int deltaY = mLastEventY - mDownY;
                            if (mCellIsMobile)
                            {
                                // Returning false below skips base.OnTouchEvent, so the list does
                                // not scroll itself while a cell is dragged.
                                this.Enabled = false;

                                // Snap to up or down cell if necessary
                                m_bSnapped = false;
                                if (m_DropTarget != null)
                                {
                                    // Snapping happens only while a drop target is set. Example:
                                    // original top 300, height 100, center 350; a finger moved up
                                    // 80 gives center 270, which is above the row's top of 300. If
                                    // the above row's top is 200, deltaY becomes -100 and the
                                    // snapped bitmap sits exactly on that row.
                                    int deltaCenterY = (mHoverCellOriginalBounds.CenterY() + deltaY);
                                    var ID = GetViewForID(mMobileItemId);
                                    if (ID != null)
                                    {
                                        if (deltaCenterY < ID.Top)
                                        {
                                            var aboveID = GetViewForID(mAboveItemId);
                                            if (aboveID != null)
                                            {
                                                m_bSnapped = true;
                                                deltaY = aboveID.Top - mHoverCellOriginalBounds.Top;
                                            }
                                        }
                                        else if (deltaCenterY > ID.Bottom)
                                        {
                                            var belowID = GetViewForID(mBelowItemId);
                                            if (belowID != null)
                                            {
                                                m_bSnapped = true;
                                                deltaY = belowID.Top - mHoverCellOriginalBounds.Top;
                                            }
                                        }
                                    }
                                }

                                // Move the HoverCell to current center position
                                mHoverCellCurrentBounds.OffsetTo(mHoverCellOriginalBounds.Left, mHoverCellOriginalBounds.Top + deltaY);

                                HoverCell.SetBounds(mHoverCellCurrentBounds.Left, mHoverCellCurrentBounds.Top, mHoverCellCurrentBounds.Right, mHoverCellCurrentBounds.Bottom);
                                Invalidate();

                                // The edges are checked on each Move, so scrolling continues only
                                // while the finger keeps moving.
                                HandleMobileCellScroll(mHoverCellCurrentBounds);

                                UpdateNeighborViewsForID(mMobileItemId);

                                HandleCellSwitch();
                                // The first condition is implied by the second, so reordering
                                // starts once |deltaY| exceeds 5 px.
                                if (m_IsPressedBeforeDragging && Math.Abs(deltaY) > 1 && Math.Abs(deltaY) > 5)
                                {
                                    MvxTrace.Trace("Dragging: Disable edit mode!");
                                    m_IsPressedBeforeDragging = false;
                                    Reorderable?.StartReorder(mSelectedItem);
                                }
                                return false;
                            }
                        }
                        break;
                    case MotionEventActions.Up:
                        // TouchEventsEnded is async void; it may still be waiting for a row or for
                        // Accept after this returns.
                        TouchEventsEnded();
                        break;
                    case MotionEventActions.Cancel:
                        TouchEventsCancelled();
                        break;
                }
            }
            catch (Exception ee)
            {
                log.Error(ee);
            }

            return base.OnTouchEvent(e);
        }

        private void HandleMobileCellScroll(Rect rect)
        {
            // Scrolls one cell height over 100 ms when the hover cell touches the top or bottom
            // edge.
            if (rect.Top <= 0)
            {
                SmoothScrollBy(-rect.Height(), 100);
            }

            if (rect.Bottom >= Height)
            {
                SmoothScrollBy(rect.Height(), 100);
            }
        }

        private void HandleCellSwitch()
        {
            if (m_IsAnimationRunning)
                return;

            // Each pass starts with no drop target and a valid position; the else branch sets them
            // again only while the cell overlaps an accepted row.
            m_DropTarget = null;
            if (mSelectedItem is IReorderableItem)
                ((IReorderableItem)mSelectedItem).IsValidPosition = true;

            try
            {
                int deltaY = mLastEventY - mDownY;
                // The hover cell's current top; crossing a neighbor's top triggers a swap.
                int deltaYTotal = mHoverCellOriginalBounds.Top + deltaY;

                View belowView = GetViewForID(mBelowItemId);
                // This local captures the dragged row's old slot before mMobileItemId moves on,
                // and the animation end uses it.
                View mobileView = GetViewForID(mMobileItemId);
                View aboveView = GetViewForID(mAboveItemId);
                bool isBelow = (belowView != null) && (deltaYTotal > belowView.Top);

                // Example: 100 px rows, dragged row top 300, below row top 400; a hover top of 405
                // picks the below row, diff is -100, and that row slides up into the vacated slot.
                if ((aboveView != null && deltaYTotal < aboveView.Top) || isBelow)
                {
                    var switchView = isBelow ? belowView : aboveView;

                    int diff = GetViewForID(mMobileItemId).Top - switchView.Top;

                    ObjectAnimator switchAnim = ObjectAnimator.OfFloat(switchView, "TranslationY", switchView.TranslationY, switchView.TranslationY + diff);
                    switchAnim.SetDuration(100);

                    // Updated before the animation runs so later Moves and neighbor lookups follow
                    // the new slot.
                    mMobileItemId = GetPositionForView(switchView);
                    mSelectedView = switchView;
                    UpdateNeighborViewsForID(mMobileItemId);

                    switchAnim.AnimationEnd += (sender, e) =>
                    {
                        try
                        {
                            mobileView.Visibility = ViewStates.Visible;
                            // The translation is undone because SwapItems reorders the data and
                            // rebinds the rows in their real places.
                            switchView.TranslationY -= diff;

                            ((IDraggableListAdapter)Adapter).SwapItems(GetPositionForView(mobileView), GetPositionForView(switchView));

                            // The item now just before the new slot is passed to TryReorder as the
                            // predecessor; it is null at the top.
                            var reorderdItemViewData = mMobileItemId > 0 ? ((IList)(Adapter as MvxAdapter).ItemsSource)[(int)mMobileItemId - 1] : null;
                            var isOk = true;
                            if (Reorderable != null)
                                isOk = Reorderable.TryReorder (mSelectedItem, reorderdItemViewData);

                            if (mSelectedItem is IReorderableItem)
                                ((IReorderableItem)mSelectedItem).IsValidPosition = isOk;
                            mIsCurrentCellPositionValid = isOk;    
                        }
                        catch(Exception ee)
                        {
                            log.Error(ee);
                        }
                        finally
                        {
                            m_IsAnimationRunning = false;
                        }
                    };

                    m_IsAnimationRunning = true;
                    switchAnim.Start();
                }
                else
                {
                    // Execute swap by "Hover Cell"
                    if (!RectOverlapsView(HoverCell.Bounds, aboveView, belowView))
                        return;

                    int position = PointToPosition(mHoverCellCurrentBounds.Left, mHoverCellOriginalBounds.CenterY() + deltaY);
                    MvxTrace.Trace($">>>>> Above: {aboveView?.Top}, This: {HoverCell.Bounds.Top}, Below: {belowView?.Top} <<<<<<");

                    var id = (int)Adapter.GetItemId(position);
                    // PointToPosition returns -1 off any row, so the id check skips empty space
                    // and the dragged item itself.
                    if (mMobileItemId != id && id >= 0)
                    {
                        var reorderedItemViewData = ((IList)(Adapter as MvxAdapter).ItemsSource)[id];
                        var isOk = Reorderable?.CanAccept(mSelectedItem, reorderedItemViewData) ?? false;
                        if (mSelectedItem is IReorderableItem)
                            ((IReorderableItem)mSelectedItem).IsValidPosition = isOk;

                        if (isOk)
                            m_DropTarget = reorderedItemViewData;
                    }
                }

                
            }
            catch(Exception ee)
            {
                log.Error(ee);
            }
        }

        private bool RectOverlapsView(Rect bounds, params View[] views)
        {
            // Aligned means the tops differ by under 10% of the hover height, e.g. height 100 with
            // tops 205 and 200 gives 5, which counts.
            Func<bool, View, bool> pred = (b, v) => ((v != null && (100 * Math.Abs((v.Top - bounds.Top))) / (bounds.Height()) < 10) || b);

            var result = views.Aggregate(false, pred);

            return result;
        }

        async private void TouchEventsEnded()
        {
            // With no drag in progress, release only resets touch state.
            if (!mCellIsMobile)
            {
                TouchEventsCancelled();
                return;
            }

            var endId = mMobileItemId;
            var moveBack = false;

            // An item flagged invalid is returned to its starting slot, and its flag is reset for
            // the next drag.
            if (mSelectedItem is IReorderableItem && !((IReorderableItem)mSelectedItem).IsValidPosition)
            {
                endId = mMobileItemIdOnDragStart;
                moveBack = true;

                ((IReorderableItem)mSelectedItem).IsValidPosition = true;
            }

            mobileView = GetViewForID(endId);
            if (mobileView == null)
            {
                // If the target row is off screen, scroll to it and poll every 50 ms until it is
                // laid out; the await resumes on the UI thread.
                SmoothScrollToPosition((int)endId);

                while ((mobileView = GetViewForID(endId)) == null)
                    await System.Threading.Tasks.Task.Delay(50);
            }

            if (!moveBack && m_DropTarget != null && Reorderable != null)
                moveBack = !(await Reorderable.Accept (mSelectedItem, m_DropTarget));
            
            if (moveBack)
            {
                ((DraggableListAdapter) Adapter).MoveItem ((int) mMobileItemId, (int) mMobileItemIdOnDragStart);
                // MoveItem does not notify the adapter, so the views are refreshed here.
                InvalidateViews ();
            }

            if (m_DropTarget != null)
            {
                m_DropTarget = null;
                mCellIsMobile = false;
                mActivePointerId = INVALID_POINTER_ID;
                // A drop onto a target ends at once, without the settle animation.
                HandleHoverAnimationEnd(this, EventArgs.Empty);
            }
            else
            {
                mCellIsMobile = false;
                mActivePointerId = INVALID_POINTER_ID;
                ((DraggableListAdapter) Adapter).MobileCellPosition = int.MinValue;

                mHoverCellCurrentBounds.OffsetTo(mHoverCellOriginalBounds.Left, mobileView.Top);
                // With one value given, the animator starts from the drawable's current bounds and
                // uses this view's Evaluate to tween the Rect to the row's top.
                ObjectAnimator hoverViewAnimator = ObjectAnimator.OfObject(HoverCell, "Bounds", this, mHoverCellCurrentBounds);
                hoverViewAnimator.Update += HandleHoverAnimatorUpdate;
                hoverViewAnimator.AnimationStart += HandleHoverAnimationStart;
                hoverViewAnimator.AnimationEnd += HandleHoverAnimationEnd;
                hoverViewAnimator.Start();
            }
        }

        #region ITypeEvaluator implementation

        public Java.Lang.Object Evaluate(float fraction, Java.Lang.Object startValue, Java.Lang.Object endValue)
        {
            Rect startRect = startValue as Rect;
            Rect endRect = endValue as Rect;
            // Each edge moves on its own, e.g. top from 405 to 400 at fraction 0.5 gives 402.
            return new Rect(Interpolate(startRect.Left, endRect.Left, fraction), Interpolate(startRect.Top, endRect.Top, fraction), Interpolate(startRect.Right, endRect.Right, fraction), Interpolate(startRect.Bottom, endRect.Bottom, fraction));
        }

        #endregion

        public int Interpolate(int start, int end, float fraction)
        {
            // The cast truncates toward zero, so 402.5 becomes 402.
            return (int)(start + fraction * (end - start));
        }

        private void TouchEventsCancelled()
        {
            // Looked up before the ids are cleared below, since after that no view would match.
            mobileView = GetViewForID(mMobileItemId);
            if (mCellIsMobile)
            {
                // This path keeps mMobileItemIdOnDragStart, and it does not raise DragEnded or
                // call Reorderable.EndReorder.
                mAboveItemId = INVALID_ID;
                mMobileItemId = INVALID_ID;
                mBelowItemId = INVALID_ID;
                mSnappedCell = null;
                mValidHoverCell = null;
                Invalidate();
            }

            if (mobileView != null)
            {
                mobileView.Visibility = ViewStates.Visible;
            }

            Enabled = true;
            mCellIsMobile = false;
            mActivePointerId = INVALID_POINTER_ID;
        }
    }
}
