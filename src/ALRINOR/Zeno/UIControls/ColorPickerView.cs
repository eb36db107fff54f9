/*
 * Keeps the picked colour as hue in degrees, saturation and value from 0 to 1, and alpha from 0 to
 * 255. It draws each area as a grid of flat cells in one reused Paint. Touch input updates one
 * component at a time, and the Color getter and setter convert between ARGB and these fields. The
 * three rectangles are recomputed from the view size and screen density on every use, so drawing
 * and hit testing always agree.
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
    /// Picks a colour by touch: a saturation/value square, a hue bar on its right and, when
    /// AlphaSliderVisible, an alpha bar below. Each change raises ColorChanged.
    /// </summary>
    public class ColorPickerView : View
    {
        private const float c_fBarWidth = 30f;
        private const float c_fSpacing = 10f;
        /// <summary>
        /// The square is drawn as 32 by 32 cells, and each bar as 32 cells.
        /// </summary>
        private const int c_nSteps = 32;

        private enum Tracking { None, SatVal, Hue, Alpha }

        /// <summary>
        /// With saturation and value starting at 0, the initial colour is opaque black; a hue of
        /// 360 wraps to 0 in HsvToArgb.
        /// </summary>
        private float m_fHue = 360f;
        private float m_fSat;
        private float m_fVal;
        private int m_nAlpha = 0xff;
        private bool m_bAlphaSliderVisible;
        private Tracking m_tracking = Tracking.None;
        private readonly Paint m_paint = new Paint();

        public event ColorChangedEventHandler ColorChanged;

        public ColorPickerView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public ColorPickerView(Context context)
            : base(context)
        {
        }

        public ColorPickerView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        public bool AlphaSliderVisible
        {
            get { return m_bAlphaSliderVisible; }
            set
            {
                m_bAlphaSliderVisible = value;
                Invalidate();
            }
        }

        public Color Color
        {
            get { return new Color(HsvToArgb(m_nAlpha, m_fHue, m_fSat, m_fVal)); }
            set
            {
                m_nAlpha = value.A;
                float r = value.R / 255f, g = value.G / 255f, b = value.B / 255f;
                float max = Math.Max(r, Math.Max(g, b)), min = Math.Min(r, Math.Min(g, b));
                m_fVal = max;
                m_fSat = max == 0 ? 0 : (max - min) / max;
                // For a grey colour max equals min, so the hue is left unchanged. For pure blue
                // (0,0,255): max is b, h = 4 + 0 = 4, giving hue 240.
                if (max != min)
                {
                    float h = max == r ? (g - b) / (max - min) : max == g ? 2 + (b - r) / (max - min) : 4 + (r - g) / (max - min);
                    m_fHue = (h * 60f + 360f) % 360f;
                }
                Invalidate();
            }
        }

        private float Density
        {
            get { return Resources.DisplayMetrics.Density; }
        }

        private RectF SatValRect
        {
            get
            {
                float bar = c_fBarWidth * Density, space = c_fSpacing * Density;
                // The square leaves room on the right for the hue bar plus spacing, and below for
                // the alpha bar only when that bar is shown. With density 2, the bar is 60 px and
                // the spacing 20 px.
                return new RectF(0, 0, Width - bar - space, Height - (m_bAlphaSliderVisible ? bar + space : 0));
            }
        }

        private RectF HueRect
        {
            get
            {
                RectF satVal = SatValRect;
                return new RectF(Width - c_fBarWidth * Density, 0, Width, satVal.Bottom);
            }
        }

        private RectF AlphaRect
        {
            get { return new RectF(0, Height - c_fBarWidth * Density, Width, Height); }
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            RectF satVal = SatValRect, hue = HueRect, alpha = AlphaRect;
            float cellW = satVal.Width() / c_nSteps, cellH = satVal.Height() / c_nSteps;
            // Columns run saturation from 0 to 1 and rows run value from 1 down to 0; dividing by
            // steps minus one makes the last cell reach exactly 1 or 0.
            for (int x = 0; x < c_nSteps; x++)
                for (int y = 0; y < c_nSteps; y++)
                    DrawCell(canvas, HsvToArgb(0xff, m_fHue, (float)x / (c_nSteps - 1), 1f - (float)y / (c_nSteps - 1)),
                        satVal.Left + x * cellW, satVal.Top + y * cellH, cellW, cellH);

            float hueH = hue.Height() / c_nSteps;
            // The hue bar runs from 360 (red) at the top downward; its last cell is 360 -
            // 360*31/32 = 11.25 degrees.
            for (int y = 0; y < c_nSteps; y++)
                DrawCell(canvas, HsvToArgb(0xff, 360f - 360f * y / c_nSteps, 1f, 1f), hue.Left, hue.Top + y * hueH, hue.Width(), hueH);

            if (m_bAlphaSliderVisible)
            {
                float alphaW = alpha.Width() / c_nSteps;
                // Integer math takes alpha from 255 in the left cell to 0 in the right cell (x =
                // 31).
                for (int x = 0; x < c_nSteps; x++)
                    DrawCell(canvas, HsvToArgb(0xff - 0xff * x / (c_nSteps - 1), m_fHue, m_fSat, m_fVal), alpha.Left + x * alphaW, alpha.Top, alphaW, alpha.Height());
            }
        }

        private void DrawCell(Canvas canvas, int argb, float left, float top, float width, float height)
        {
            m_paint.Color = new Color(argb);
            canvas.DrawRect(left, top, left + width, top + height, m_paint);
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            float x = e.GetX(), y = e.GetY();
            switch (e.Action)
            {
                case MotionEventActions.Down:
                    // Down chooses the area to track, and a touch outside every area returns
                    // false. Move keeps the current area, and any other action such as Up ends
                    // tracking.
                    if (SatValRect.Contains(x, y))
                        m_tracking = Tracking.SatVal;
                    else if (HueRect.Contains(x, y))
                        m_tracking = Tracking.Hue;
                    else if (m_bAlphaSliderVisible && AlphaRect.Contains(x, y))
                        m_tracking = Tracking.Alpha;
                    else
                        return false;
                    break;
                case MotionEventActions.Move:
                    break;
                default:
                    m_tracking = Tracking.None;
                    return true;
            }

            RectF rect = m_tracking == Tracking.SatVal ? SatValRect : m_tracking == Tracking.Hue ? HueRect : AlphaRect;
            // Clamping pins a drag that leaves the area at its nearest edge.
            float fx = Clamp((x - rect.Left) / rect.Width()), fy = Clamp((y - rect.Top) / rect.Height());
            if (m_tracking == Tracking.SatVal)
            {
                m_fSat = fx;
                m_fVal = 1f - fy;
            }
            else if (m_tracking == Tracking.Hue)
                m_fHue = 360f - fy * 360f;
            else
                m_nAlpha = (int)(0xff - fx * 0xff);

            Invalidate();
            // Raised after every Down or Move that lands in a tracked area.
            ColorChanged?.Invoke(this, new ColorChangedEventArgs { Color = Color });
            return true;
        }

        private static float Clamp(float value)
        {
            return Math.Max(0f, Math.Min(1f, value));
        }

        private static int HsvToArgb(int alpha, float hue, float sat, float val)
        {
            // The hue is split into six 60-degree sectors. For hue 120, sat 1 and val 1: h = 2, c
            // = 1, x = 0 and m = 0, so case 2 gives pure green, 0xFF00FF00 at alpha 255.
            float h = (hue % 360f) / 60f;
            float c = val * sat, x = c * (1 - Math.Abs(h % 2 - 1)), m = val - c;
            float r = 0, g = 0, b = 0;
            switch ((int)h)
            {
                case 0: r = c; g = x; break;
                case 1: r = x; g = c; break;
                case 2: g = c; b = x; break;
                case 3: g = x; b = c; break;
                case 4: r = x; b = c; break;
                default: r = c; b = x; break;
            }
            // Each channel is offset by m, scaled to 0-255, rounded, and packed beneath the alpha
            // byte.
            return (alpha << 24) | ((int)Math.Round((r + m) * 255) << 16) | ((int)Math.Round((g + m) * 255) << 8) | (int)Math.Round((b + m) * 255);
        }
    }
}
