using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace ALRINOR.Zeno.UIControls
{
    /// <summary>
    /// The map's north arrow: draws the arrow turned by the map rotation (Azimuth, in degrees)
    /// and raises OnClicked when tapped.
    /// </summary>
    public class NorthArrowView : View, INorthArrowView
    {
        private double m_dAzimuth;
        private Drawable m_arrow;

        public event NorthArrowViewEvents.OnClickedEventHandler OnClicked;

        public NorthArrowView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public NorthArrowView(Context context)
            : base(context)
        {
            Init();
        }

        public NorthArrowView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Init();
        }

        private void Init()
        {
            m_arrow = Context.Resources.GetDrawable(Resource.Drawable.map_northarrow);
            Click += (sender, args) => OnClicked?.Invoke();
        }

        public double Azimuth
        {
            get { return m_dAzimuth; }
            set
            {
                m_dAzimuth = value;
                Invalidate();
            }
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            if (m_arrow == null)
                return;

            // The arrow keeps pointing north, so it turns against the map rotation.
            canvas.Save();
            canvas.Rotate((float)-m_dAzimuth, Width / 2f, Height / 2f);
            m_arrow.SetBounds(0, 0, Width, Height);
            m_arrow.Draw(canvas);
            canvas.Restore();
        }
    }
}
