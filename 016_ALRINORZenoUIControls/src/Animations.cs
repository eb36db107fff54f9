using Android.Views.Animations;

namespace ALRINOR.Zeno.UIControls
{
    /// <summary>
    /// The slide animations of a tab change: the old tab leaves to one side while the new one
    /// comes in from the other.
    /// </summary>
    public static class Animations
    {
        private const long Duration = 240;

        public static Animation InFromRightAnimation()
        {
            return Slide(1.0f, 0.0f);
        }

        public static Animation OutToLeftAnimation()
        {
            return Slide(0.0f, -1.0f);
        }

        public static Animation InFromLeftAnimation()
        {
            return Slide(-1.0f, 0.0f);
        }

        public static Animation OutToRightAnimation()
        {
            return Slide(0.0f, 1.0f);
        }

        private static Animation Slide(float fromXDelta, float toXDelta)
        {
            var animation = new TranslateAnimation(
                Dimension.RelativeToParent, fromXDelta, Dimension.RelativeToParent, toXDelta,
                Dimension.RelativeToParent, 0.0f, Dimension.RelativeToParent, 0.0f);
            animation.Duration = Duration;
            animation.Interpolator = new AccelerateInterpolator();
            return animation;
        }
    }
}
