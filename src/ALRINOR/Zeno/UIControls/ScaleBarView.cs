using System;
using System.Globalization;
using System.Reflection;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using log4net;

namespace ALRINOR.Zeno.UIControls
{
    /// <summary>
    /// Draws a map scale bar of a round length, such as 100 m or 500 ft, whose pixel width matches
    /// the current meters-per-pixel. A white line and white text are drawn over black copies so
    /// they stay readable on any map background.
    /// </summary>
    public class ScaleBarView : View, IScaleBarView
    {
        /// <summary>
        /// Static logger object
        /// </summary>
        private static ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Scale value constant
        /// </summary>
        private const float c_fScaleValue1 = 5.5f;

        /// <summary>
        /// Scale value constant
        /// </summary>
        private const float c_fScaleValue5 = 12f;

        /// <summary>
        /// Scale value constant
        /// </summary>
        private const float c_fScaleValue2 = 25f;

        /// <summary>
        /// UI controls linewidth
        /// </summary>
        private const float c_fLineWidth = 2;

        /// <summary>
        /// UI controls bottom area height
        /// </summary>
        private const float c_fCtrlHeight = 24;

        /// <summary>
        /// Text size of the UI control
        /// </summary>
        private const float c_fTextSize = 12;

        /// <summary>
        /// Private member variable to store the unit selection
        /// </summary>
        private Units m_eUnit;

        /// <summary>
        /// Private member variable to store the scale value range
        /// </summary>
        private int m_iScaleValueRange;

        /// <summary>
        /// Private member variable to store the display unit selection
        /// </summary>
        private DisplayUnit m_eDisplayUnitEnum;

        /// <summary>
        /// Private member variable to store the DisplayMetrics
        /// </summary>
        private DisplayMetrics m_dm;

        /// <summary>
        /// Private member variable to store the line with
        /// </summary>
        private float m_fLineWidth;

        /// <summary>
        /// Private member variable to store the height
        /// </summary>
        private float m_fCtrlHeight;

        /// <summary>
        /// Private member variable to store the width
        /// </summary>
        private float m_fCtrlWidth;

        /// <summary>
        /// Private member variable to store the text size
        /// </summary>
        private float m_fTextSize;

        /// <summary>
        /// Private member variable to store meter by pixels
        /// </summary>
        private double m_dMeterByPixels;

        /// <summary>
        /// Private member variable to store the scale value
        /// </summary>
        private float m_fScaleValue;

        /// <summary>
        /// Private member variable to store the X coordinate of the scale value text
        /// </summary>
        private int m_iValueStartX;

        /// <summary>
        /// Private member variable to store the Y coordinate of the scale value text
        /// </summary>
        private int m_iValueStartY;

        /// <summary>
        /// Private member variable to store the X coordinate of the scale unit text
        /// </summary>
        private int m_iUnitStartX;

        /// <summary>
        /// Private member variable to store the Y coordinate of the scale unit text
        /// </summary>
        private int m_iUnitStartY;

        /// <summary>
        /// Private member variable to store the scale unit text
        /// </summary>
        private string m_strDisplayUnit = string.Empty;

        /// <summary>
        /// Private member variable to store the scale value text
        /// </summary>
        private string m_strDisplayValue = string.Empty;

        /// <summary>
        /// Private member variable to store the rectangle text dimensions
        /// </summary>
        private Rect m_rectTextDimensions;

        /// <summary>
        /// Private member variable to store the line paint object
        /// </summary>
        private Paint m_paintLine;

        /// <summary>
        /// Private member variable to store the text paint object
        /// </summary>
        private Paint m_paintText;

        /// <summary>
        /// Private member variable to store the bold text paint object
        /// </summary>
        private Paint m_paintTextBold;
   
        /// <summary>
        /// Initializes a new instance of the <see cref="ScaleBarView"/> class.
        /// </summary>
        /// <param name="context">Context object</param>
        public ScaleBarView(Context context)
            : base(context)
        {
            Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ScaleBarView"/> class.
        /// </summary>
        /// <param name="context">Context object</param>
        /// <param name="attrs">Attribute set object</param>
        public ScaleBarView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ScaleBarView"/> class.
        /// </summary>
        /// <param name="context">Context object</param>
        /// <param name="attrs">Attribute set object</param>
        /// <param name="defStyle">Integer value</param>
        public ScaleBarView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            Initialize();
        }

        /// <summary>
        /// Drawing function
        /// </summary>
        /// <param name="canvas">Canvas object</param>
        protected override void OnDraw(Canvas canvas)
        {
            try
            {
                base.OnDraw(canvas);
                // Pixel width of the bar is the scale length in meters divided by
                // meters-per-pixel. This conversion must match the one in OnMeasure, or the drawn
                // bar and the measured view width drift apart.
                float fStartX = (float)(m_iScaleValueRange / m_dMeterByPixels);
                if (m_eUnit == Units.Feets)
                {
                    // Imperial ranges above 2000 hold miles times 10^6, and smaller ones hold
                    // feet. Feet ranges never exceed 2000, because meters-per-pixel up to 10
                    // yields at most 20 x 10^2. Example: 5 000 000 is 5 mi = 8046.72 m, which is
                    // about 161 px at 50 m/px.
                    if (m_iScaleValueRange > 2000)
                    {
                        fStartX = (float)(m_iScaleValueRange / (Math.Pow(10, 6)) * 5280 * 12 * 2.54 / 100 / m_dMeterByPixels);
                    }
                    else
                    {
                        fStartX = (float)(m_iScaleValueRange * 12 * 2.54 / 100 / m_dMeterByPixels);
                    }
                }

                // The bar shape is a short left tick from one third of the height down to the
                // bottom, then a horizontal line to the bar width. The 2 px offsets keep the 4 px
                // outline stroke inside the view.
                Path scalePath = new Path();
                scalePath.MoveTo(2, m_fCtrlHeight / 3 + 2);
                scalePath.LineTo(2, m_fCtrlHeight - 2);
                scalePath.LineTo(fStartX + 2, m_fCtrlHeight - 2);

                // Order matters: the wide black stroke first, then the narrow white one on top,
                // leaving a black outline around a white line.
                m_paintLine.StrokeWidth = 4;
                m_paintLine.SetStyle(Paint.Style.Stroke);
                m_paintLine.Color = new Color(System.Drawing.Color.Black.R, System.Drawing.Color.Black.G, System.Drawing.Color.Black.B, System.Drawing.Color.Black.A);
                canvas.DrawPath(scalePath, m_paintLine);

                m_paintLine.StrokeWidth = 2;
                m_paintLine.Color = new Color(System.Drawing.Color.White.R, System.Drawing.Color.White.G, System.Drawing.Color.White.B, System.Drawing.Color.White.A);
                canvas.DrawPath(scalePath, m_paintLine);

                m_paintTextBold.GetTextBounds(m_strDisplayValue, 0, m_strDisplayValue.Length, m_rectTextDimensions);
                // Bold black text first, then regular white text at the same spot, gives the same
                // outlined look as the bar.
                canvas.DrawText(m_strDisplayValue, m_iValueStartX, m_iValueStartY, m_paintTextBold);
                canvas.DrawText(m_strDisplayValue, m_iValueStartX, m_iValueStartY, m_paintText);

                // The unit is drawn one letter at a time. The second letter is placed after the
                // first one's measured width, taken from the bounds just computed.
                switch (m_eDisplayUnitEnum)
                {
                    case DisplayUnit.M:
                        m_strDisplayUnit = "m";
                        m_paintTextBold.GetTextBounds(m_strDisplayUnit, 0, m_strDisplayUnit.Length, m_rectTextDimensions);
                        canvas.DrawText(m_strDisplayUnit, m_iUnitStartX, m_iUnitStartY, m_paintTextBold);
                        canvas.DrawText(m_strDisplayUnit, m_iUnitStartX, m_iUnitStartY, m_paintText);
                        break;
                    case DisplayUnit.KM:
                        m_strDisplayUnit = "k";
                        m_paintTextBold.GetTextBounds(m_strDisplayUnit, 0, m_strDisplayUnit.Length, m_rectTextDimensions);
                        canvas.DrawText(m_strDisplayUnit, m_iUnitStartX, m_iUnitStartY, m_paintTextBold);
                        canvas.DrawText(m_strDisplayUnit, m_iUnitStartX, m_iUnitStartY, m_paintText);

                        m_strDisplayUnit = "m";
                        canvas.DrawText(m_strDisplayUnit, m_iUnitStartX + m_rectTextDimensions.Width(), m_iUnitStartY, m_paintTextBold);
                        canvas.DrawText(m_strDisplayUnit, m_iUnitStartX + m_rectTextDimensions.Width(), m_iUnitStartY, m_paintText);
                        break;
                    case DisplayUnit.FT:
                        m_strDisplayUnit = "f";
                        m_paintTextBold.GetTextBounds(m_strDisplayUnit, 0, m_strDisplayUnit.Length, m_rectTextDimensions);
                        canvas.DrawText(m_strDisplayUnit, m_iUnitStartX, m_iUnitStartY, m_paintTextBold);
                        canvas.DrawText(m_strDisplayUnit, m_iUnitStartX, m_iUnitStartY, m_paintText);

                        m_strDisplayUnit = "t";
                        canvas.DrawText(m_strDisplayUnit, m_iUnitStartX + m_rectTextDimensions.Width(), m_iUnitStartY, m_paintTextBold);
                        canvas.DrawText(m_strDisplayUnit, m_iUnitStartX + m_rectTextDimensions.Width(), m_iUnitStartY, m_paintText);
                        break;
                    case DisplayUnit.MI:
                        m_strDisplayUnit = "m";
                        m_paintTextBold.GetTextBounds(m_strDisplayUnit, 0, m_strDisplayUnit.Length, m_rectTextDimensions);
                        canvas.DrawText(m_strDisplayUnit, m_iUnitStartX, m_iUnitStartY, m_paintTextBold);
                        canvas.DrawText(m_strDisplayUnit, m_iUnitStartX, m_iUnitStartY, m_paintText);

                        m_strDisplayUnit = "i";
                        canvas.DrawText(m_strDisplayUnit, m_iUnitStartX + m_rectTextDimensions.Width(), m_iUnitStartY, m_paintTextBold);
                        canvas.DrawText(m_strDisplayUnit, m_iUnitStartX + m_rectTextDimensions.Width(), m_iUnitStartY, m_paintText);
                        break;
                }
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
                // The base call records a default size. Once the context exists, it is replaced
                // below by the bar-plus-text size.
                base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
                if (this.Context != null)
                {
                    if (m_dm == null)
                    {
                        m_dm = this.Resources.DisplayMetrics;
                    }

                    m_fTextSize = m_dm.Density * c_fTextSize;
                    m_fLineWidth = m_dm.Density * c_fLineWidth;
                    m_fCtrlHeight = m_dm.Density * c_fCtrlHeight;
                    // Same conversion as in OnDraw. Keep both in step.
                    m_fCtrlWidth = (float)(m_iScaleValueRange / m_dMeterByPixels);
                    if (m_eUnit == Units.Feets)
                    {
                        if (m_iScaleValueRange > 2000)
                        {
                            m_fCtrlWidth = (float)(m_iScaleValueRange / (Math.Pow(10, 6)) * 5280 * 12 * 2.54 / 100 / m_dMeterByPixels);
                        }
                        else
                        {
                            m_fCtrlWidth = (float)(m_iScaleValueRange * 12 * 2.54 / 100 / m_dMeterByPixels);
                        }
                    }

                    m_paintLine.StrokeWidth = c_fLineWidth;
                    m_paintText.TextSize = m_fTextSize;
                    m_paintTextBold.TextSize = m_fTextSize;

                    m_paintText.GetTextBounds(m_strDisplayValue, 0, m_strDisplayValue.Length, m_rectTextDimensions);
                    int iTextWidth = m_rectTextDimensions.Width();
                    int iTextWidthValue = iTextWidth;
                    int iTextHeight = m_rectTextDimensions.Height();
                    m_paintText.GetTextBounds(m_strDisplayUnit, 0, m_strDisplayUnit.Length, m_rectTextDimensions);
                    iTextWidth = iTextWidth + 5 + m_rectTextDimensions.Width();
                    // The view is never narrower than the label plus 20 dp, so short bars at low
                    // scale values still fit their text.
                    if (iTextWidth + 20 * m_dm.Density > m_fCtrlWidth)
                    {
                        m_fCtrlWidth = iTextWidth + 20 * m_dm.Density;
                    }

                    // The value and unit, separated by 5 px, are centred horizontally. The
                    // baseline at (height + text height) / 2 roughly centres them vertically.
                    m_iValueStartX = (int)((m_fCtrlWidth - iTextWidth) / 2);
                    m_iValueStartY = (int)((m_fCtrlHeight + iTextHeight) / 2);
                    m_iUnitStartY = m_iValueStartY;
                    m_iUnitStartX = m_iValueStartX + iTextWidthValue + 5;
                    this.SetMeasuredDimension((int)Math.Floor(m_fCtrlWidth), (int)Math.Floor(m_fCtrlHeight));
                }
            }
            catch (System.Exception ex)
            {
                log.Error(ex);
            }
        }

        /// <summary>
        /// Gets or sets Unit value
        /// </summary>
        public Units Unit
        {
            get 
            { 
                return m_eUnit; 
            }

            set
            {
                m_eUnit = value;
                // Changing the unit recomputes the scale for the last accepted meters-per-pixel.
                // Before any zoom is set, that value is the initial 1.
                SetMeterPerPixel(m_dMeterByPixels);
            }
        }

        /// <summary>
        /// Function to SetMeterPerPixel value
        /// </summary>
        /// <param name="meterPerPixel">double value</param>
        public void SetMeterPerPixel(double meterPerPixel)
        {
            ////minimum and maximum zoom levels
            if (meterPerPixel < 0.012f || meterPerPixel > 30 * (Math.Pow(10, 3)))
            {
                // Outside 0.012 to 30 000 m/px the bar is hidden, and the stored meters-per-pixel
                // is left unchanged.
                this.Visibility = ViewStates.Gone;
                return;
            }
            else
            {
                this.Visibility = ViewStates.Visible;
            }

            m_dMeterByPixels = meterPerPixel;
            if (meterPerPixel > 0)
            {
                int iScaleCount = 0;
                if (m_eUnit == Units.Meters)
                {
                    // Divides by 10 until the value is at most 0.15, counting the steps. The count
                    // is the power of ten applied to 2, 5 or 10. Example: 2.0 m/px becomes 0.02
                    // after two steps, giving 200 m, which is 100 px. The result keeps the bar
                    // between about 67 and 167 px.
                    while (meterPerPixel > 0.15f)
                    {
                        iScaleCount++;
                        meterPerPixel = meterPerPixel / 10;
                    }

                    if (meterPerPixel > 0.075f)
                    {
                        m_iScaleValueRange = (int)(10 * Math.Pow(10, iScaleCount));
                    }
                    else if (meterPerPixel > 0.03f)
                    {
                        m_iScaleValueRange = (int)(5 * Math.Pow(10, iScaleCount));
                    }
                    else
                    {
                        m_iScaleValueRange = (int)(2 * Math.Pow(10, iScaleCount));
                    }
                }
                else
                {
                    // Above 10 m/px the imperial scale switches to miles, stored as miles times
                    // 10^6. The 30 000 m/px upper bound keeps this value at most 2 x 10^9, within
                    // int range.
                    if (meterPerPixel > 10)
                    {
                        while (meterPerPixel > 100)
                        {
                            iScaleCount++;
                            meterPerPixel = meterPerPixel / 10;
                        }

                        if (meterPerPixel > 48)
                        {
                            // Example: 50 m/px needs no division. 50 > 48 gives 5 x 10^6, which is
                            // 5 mi.
                            m_iScaleValueRange = (int)(5 * Math.Pow(10, iScaleCount + 6));
                        }
                        else if (meterPerPixel > 24)
                        {
                            m_iScaleValueRange = (int)(2 * Math.Pow(10, iScaleCount + 6));
                        }
                        else
                        {
                            m_iScaleValueRange = (int)Math.Pow(10, iScaleCount + 6);
                        }
                    }
                    else
                    {
                        // Feet use steps of 10, 20 or 50 times a power of ten. Example: 1.5 m/px
                        // becomes 0.15 after one step, giving 500 ft, which is 152.4 m or about
                        // 102 px.
                        while (meterPerPixel > 0.2f)
                        {
                            iScaleCount++;
                            meterPerPixel = meterPerPixel / 10;
                        }

                        if (meterPerPixel > 0.1f)
                        {
                            m_iScaleValueRange = (int)(50 * Math.Pow(10, iScaleCount));
                        }
                        else if (meterPerPixel > 0.04f)
                        {
                            m_iScaleValueRange = (int)(20 * Math.Pow(10, iScaleCount));
                        }
                        else
                        {
                            m_iScaleValueRange = (int)(10 * Math.Pow(10, iScaleCount));
                        }
                    }
                }

                // The label text and unit come from the chosen range. The unit may differ from the
                // base unit, for example km for large metric ranges.
                Utilities.UiData data = Utilities.GetUIData(m_eUnit, m_iScaleValueRange);

                m_strDisplayUnit = Utilities.ToUIString(data.Unit);
                m_strDisplayValue = data.GetRoundedValue().ToString(CultureInfo.CurrentCulture);
                m_eDisplayUnitEnum = data.Unit;
                // The bar width depends on the new range, so the view must be re-measured as well
                // as redrawn.
                RequestLayout();
                Invalidate();
            }
            else
            {
                throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Function to initialize members
        /// </summary>
        private void Initialize()
        {
            m_eUnit = Units.Meters;
            m_fScaleValue = 1;
            m_dMeterByPixels = 1;
            m_fTextSize = c_fTextSize;
            m_rectTextDimensions = new Rect();
            m_iUnitStartX = m_iUnitStartY = m_iValueStartX = m_iValueStartY = 0;
            m_eDisplayUnitEnum = DisplayUnit.M;

            m_paintLine = new Paint();
            m_paintLine.SetStyle(Paint.Style.FillAndStroke);
            m_paintLine.StrokeCap = Paint.Cap.Round;
            m_paintLine.Color = Color.White;

            m_paintText = new Paint();
            m_paintText.Color = Color.White;
            m_paintText.SetTypeface(Typeface.Default);

            m_paintTextBold = new Paint();
            m_paintTextBold.Color = Color.Black;
            m_paintTextBold.SetTypeface(Typeface.DefaultBold);
            m_paintTextBold.Flags = PaintFlags.FakeBoldText;            
        }
    }
}
