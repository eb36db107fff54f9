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

        /// <summary>
        /// Fades in over fadeDuration, stays shown for showDuration, then fades out again.
        /// </summary>
        public static Animation ShowHideAnimation(long fadeDuration, long showDuration)
        {
            var fadeIn = new AlphaAnimation(0.0f, 1.0f);
            fadeIn.Duration = fadeDuration;
            var fadeOut = new AlphaAnimation(1.0f, 0.0f);
            fadeOut.StartOffset = fadeDuration + showDuration;
            fadeOut.Duration = fadeDuration;
            var animation = new AnimationSet(false);
            animation.AddAnimation(fadeIn);
            animation.AddAnimation(fadeOut);
            animation.FillAfter = true;
            return animation;
        }

        private static Animation Slide(float fromXDelta, float toXDelta)
        {
            // The deltas are fractions of the screen width, which the tab content fills.
            float width = Android.Content.Res.Resources.System.DisplayMetrics.WidthPixels;
            var animation = new TranslateAnimation(fromXDelta * width, toXDelta * width, 0.0f, 0.0f);
            animation.Duration = Duration;
            return animation;
        }
    }
}
