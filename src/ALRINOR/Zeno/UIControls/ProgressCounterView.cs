using System;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using log4net;

namespace ALRINOR.Zeno.UIControls
{
    /// <summary>
    /// Draws a thin full circle, a thicker arc that grows clockwise from the top in proportion to
    /// Value, and Value as centred text. The Max, Min and Value setters only store the number, so
    /// the ring is redrawn only when the view is invalidated.
    /// </summary>
    internal class ProgressCounterView : View
    {
        /// <summary>
        /// UI controls linewidth
        /// </summary>
        private const int c_iLineWidth = 2;

        /// <summary>
        /// Value line width
        /// </summary>
        private const int c_iValueLineWidth = 10;

        /// <summary>
        /// Text size of the UI control
        /// </summary>
        private const int c_iTextSize = 30;

        /// <summary>
        /// Private member variable to store the context
        /// </summary>
        private Context m_context;

        /// <summary>
        /// Private member variable to store the max value
        /// </summary>
        private int m_iMax;

        /// <summary>
        /// Private member variable to store the min value
        /// </summary>
        private int m_iMin;

        /// <summary>
        /// Private member variable to store the current value
        /// </summary>
        private int m_iValue;

        /// <summary>
        /// Private member variable to store the DisplayMetrics
        /// </summary>
        private DisplayMetrics m_dm;

        /// <summary>
        /// Private member variable to store the line with
        /// </summary>
        private int m_iLineWidth;

        /// <summary>
        /// Private member variable to store the text size
        /// </summary>
        private int m_iTextSize;

        /// <summary>
        /// Private member variable to store the value thickness
        /// </summary>
        private int m_iValueLineWidth;

        /// <summary>
        /// Private member variable to store the base line paint object
        /// </summary>
        private Paint m_paintBaseLine;

        /// <summary>
        /// Private member variable to store the text paint object
        /// </summary>
        private Paint m_paintText;

        /// <summary>
        /// Private member variable to store the value line paint object
        /// </summary>
        private Paint m_paintValueLine;

        /// <summary>
        /// Static logger object
        /// </summary>
        private static ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgressCounterView"/> class.
        /// </summary>
        /// <param name="context">Context object</param>
        public ProgressCounterView(Context context)
            : base(context)
        {
            Initialize(context);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgressCounterView"/> class.
        /// </summary>
        /// <param name="context">Context object</param>
        /// <param name="attrs">Attribute set object</param>
        public ProgressCounterView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Initialize(context);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgressCounterView"/> class.
        /// </summary>
        /// <param name="context">Context object</param>
        /// <param name="attrs">Attribute set object</param>
        /// <param name="defStyle">Integer value</param>
        public ProgressCounterView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            Initialize(context);
        }
   
        /// <summary>
        /// Gets or sets Max value
        /// </summary>
        public int Max
        {
            get { return m_iMax; }
            set { m_iMax = value; }
        }

        /// <summary>
        /// Gets or sets Min value
        /// </summary>
        public int Min
        {
            get { return m_iMin; }
            set { m_iMin = value; }
        }

        /// <summary>
        /// Gets or sets Value
        /// </summary>
        public int Value
        {
            get { return m_iValue; }
            set { m_iValue = value; }
        }

        /// <summary>
        /// Drawing function
        /// </summary>
        /// <param name="canvas">Canvas object</param>
        protected override void OnDraw(Canvas canvas)
        {
            // Exceptions while drawing are logged and swallowed, so a failed frame leaves the ring
            // partly drawn instead of crashing the activity.
            try
            {
                base.OnDraw(canvas);

                int iMinWidthHeight = canvas.Width;
                if (canvas.Height < canvas.Width)
                {
                    iMinWidthHeight = canvas.Height;
                }

                // The value stroke is centred on the radius, so half its width is subtracted on
                // each side to keep it inside the canvas. Example: 320 px at 20 px stroke gives
                // radius 150, and the stroke spans 140 to 160 px from the centre.
                int iRadius = (iMinWidthHeight - m_iValueLineWidth) / 2;
                canvas.DrawCircle(canvas.Width / 2, canvas.Height / 2, iRadius, m_paintBaseLine);

                ////Draw arc for value
                RectF rectArcBounds = new RectF();
                rectArcBounds.Top = canvas.Height / 2 - iRadius;
                rectArcBounds.Bottom = rectArcBounds.Top + 2 * iRadius;
                rectArcBounds.Left = canvas.Width / 2 - iRadius;
                rectArcBounds.Right = rectArcBounds.Left + 2 * iRadius;
                // When Max - Min is zero or negative there is no usable range, and a fixed
                // three-quarter ring is shown.
                int iArcSweep = 270;
                if (m_iMax - m_iMin > 0)
                {
                    // Integer arithmetic truncates toward zero. Example: Min 0, Max 10, Value 3
                    // gives 3 * 360 / 10 = 108 degrees. The percentage is taken from Value - Min,
                    // not from Value itself.
                    iArcSweep = (m_iValue - m_iMin) * 360 / (m_iMax - m_iMin) % 360;
                    // With Min at 0, a full value gives 360 % 360 = 0 and would draw nothing. The
                    // maximum is drawn as 359 degrees so the ring looks closed.
                    if (m_iValue == m_iMax)
                    {
                        iArcSweep = 359;
                    }
                }

                // Android measures angles clockwise from 3 o'clock, so a start angle of 270 begins
                // the arc at 12 o'clock.
                canvas.DrawArc(rectArcBounds, 270, iArcSweep, false, m_paintValueLine);

                Rect textBounds = new Rect();
                m_paintText.GetTextBounds(m_iValue.ToString(), 0, m_iValue.ToString().Length, textBounds);
                // DrawText positions the baseline. Adding half the text height to the centre puts
                // the glyphs roughly in the vertical middle.
                canvas.DrawText(m_iValue.ToString(), (canvas.Width - textBounds.Width()) / 2, (canvas.Height + textBounds.Height()) / 2, m_paintText);
            }
            catch (System.Exception ex)
            {
                log.Error(ex);
            }
        }

        /// <summary>
        /// Function to get the measured dimensions of the UI control
        /// </summary>
        /// <param name="widthMeasureSpec">Int value</param>
        /// <param name="heightMeasureSpec">Int value</param>
        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            try
            {
                if (this.Context != null)
                {
                    // Display metrics are read once and cached for later measure passes.
                    if (m_dm == null)
                    {
                        m_dm = new DisplayMetrics();
                        (m_context.GetSystemService(Context.WindowService).JavaCast<IWindowManager>()).DefaultDisplay.GetMetrics(m_dm);
                    }

                    // The constants are in dp and are converted to pixels with the display
                    // density. Stroke widths and text size take effect only once the view has been
                    // measured.
                    m_iTextSize = (int)(m_dm.Density * c_iTextSize);
                    m_iLineWidth = (int)(m_dm.Density * c_iLineWidth);
                    m_iValueLineWidth = (int)(m_dm.Density * c_iValueLineWidth);

                    m_paintBaseLine.StrokeWidth = m_iLineWidth;
                    m_paintValueLine.StrokeWidth = m_iValueLineWidth;
                    m_paintText.TextSize = m_iTextSize;

                    // The measure specs are ignored: the view is always a 160 dp square, for
                    // example 320 x 320 px at density 2.
                    int iCtrlDimensions = (int)(m_dm.Density * 160);
                    this.SetMeasuredDimension(iCtrlDimensions, iCtrlDimensions);
                }
                else
                {
                    this.SetMeasuredDimension(0, 0);
                }
            }
            catch (System.Exception ex)
            {
                log.Error(ex);
            }
        }

        /// <summary>
        /// Function to initialize members
        /// </summary>
        /// <param name="context">Context object</param>
        private void Initialize(Context context)
        {
            m_context = context;

            m_paintBaseLine = new Paint(PaintFlags.AntiAlias);
            m_paintBaseLine.SetStyle(Paint.Style.Stroke);
            m_paintBaseLine.Color = Color.Black;

            m_paintValueLine = new Paint(PaintFlags.AntiAlias);
            m_paintValueLine.SetStyle(Paint.Style.Stroke);
            m_paintValueLine.Color = Color.ParseColor("#FF33B5E5");

            m_paintText = new Paint(PaintFlags.AntiAlias);
            m_paintText.Color = Color.Black;
        }
    }
}
