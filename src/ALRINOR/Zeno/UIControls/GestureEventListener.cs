/*
 * Forwards three callbacks of Android's gesture detection to C# events, and sorts each fling by
 * whether its horizontal or vertical travel is larger. Every callback that raises an event returns
 * true, so the detector treats the gesture as handled.
 */
using System;
using Android.Views;

namespace ALRINOR.Zeno.UIControls
{
    /// <summary>
    /// Turns the gestures of a GestureDetector into events: a fling with its main direction, a
    /// scroll and a single tap.
    /// </summary>
    public class GestureEventListener : GestureDetector.SimpleOnGestureListener
    {
        public event EventHandler<Direction> Fling;

        public event EventHandler<MotionEvent> Scroll;

        public event EventHandler<MotionEvent> SingleTapUp;

        public override bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
        {
            if (e1 == null || e2 == null)
                return false;

            float dx = e2.GetX() - e1.GetX();
            float dy = e2.GetY() - e1.GetY();
            Direction direction;
            // Ties go to the horizontal axis. For example, dx = -120 and dy = 40 give RightToLeft,
            // and dx = 0 with dy = 0 also gives RightToLeft.
            if (Math.Abs(dx) >= Math.Abs(dy))
                direction = dx > 0 ? Direction.LeftToRight : Direction.RightToLeft;
            else
                direction = dy > 0 ? Direction.TopToBottom : Direction.BottomToTop;

            Fling?.Invoke(this, direction);
            return true;
        }

        public override bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY)
        {
            // Only the current event e2 is passed on; the scroll distances are not forwarded.
            Scroll?.Invoke(this, e2);
            return true;
        }

        public override bool OnSingleTapUp(MotionEvent e)
        {
            SingleTapUp?.Invoke(this, e);
            return true;
        }
    }
}
