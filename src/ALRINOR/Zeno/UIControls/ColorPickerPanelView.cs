/*
 * Draws one colour as a filled rectangle in a one-pixel grey frame; setting Color stores the value
 * and invalidates the view, so the next OnDraw repaints with it.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace ALRINOR.Zeno.UIControls
{
    /// <summary>
    /// A panel that shows one colour inside a thin grey border.
    /// </summary>
    public class ColorPickerPanelView : View
    {
        private Color m_color = Color.Black;
        /// <summary>
        /// One Paint is reused for both rectangles, with its colour switched before each draw.
        /// </summary>
        private readonly Paint m_paint = new Paint();

        public ColorPickerPanelView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public ColorPickerPanelView(Context context)
            : base(context)
        {
        }

        public ColorPickerPanelView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        public Color Color
        {
            get { return m_color; }
            set
            {
                m_color = value;
                Invalidate();
            }
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            m_paint.Color = Color.Gray;
            // The grey rectangle fills the whole view first, and the colour rectangle drawn over
            // it is inset by one pixel on every side, so only a one-pixel grey edge stays visible.
            canvas.DrawRect(0, 0, Width, Height, m_paint);
            m_paint.Color = m_color;
            canvas.DrawRect(1, 1, Width - 1, Height - 1, m_paint);
        }
    }
}
