/*
 * Declares a custom Android view that adds no behaviour and passes each constructor through to
 * View. It can therefore be created from code, from layout XML with or without a default style, or
 * around an existing Java object.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;

namespace ALRINOR.Zeno.ZenoMobile
{
    public class TextAttributeView : Android.Views.View
    {
        public TextAttributeView(Context context) : base(context)
        {
        }

        public TextAttributeView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public TextAttributeView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        protected TextAttributeView(System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
