/*
 * Shows a tooltip as a dialog fragment with a tool name and text in a box of a size the caller
 * chooses. The caller sets the write-only properties before the view is built, because
 * OnCreateView reads the fields only once, while inflating. Tapping either the box or the close
 * cross dismisses the dialog.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Util;

namespace ALRINOR.Zeno.AppCore
{
    public class ToolTipFragment : Android.App.DialogFragment, View.IOnClickListener
    {
        #region Constants
        public const string c_strArgWidth = "argWidth";
        public const string c_strArgHeight = "argHeight";
        public const string c_strArgText = "argText";
        public const string c_strArgBitmap = "argBitmap";
        #endregion

        private int m_intHeight;
        private int m_intWidth;
        private string m_strText;
        private string m_strName;
        private Bitmap m_bmpImage;

        /// <summary>
        /// These setters only store values; changing them after OnCreateView has run does not
        /// update a view that is already shown.
        /// </summary>
        public string Text { set { this.m_strText = value; } }
        public string Name { set { this.m_strName = value; } }
        public Bitmap Bitmap { set { this.m_bmpImage = value; } }
        public int Width { set { this.m_intWidth = value; } }
        public int Height { set { this.m_intHeight = value; } }


        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Force the dialog to have no title since we use our own design
            this.SetStyle(Android.App.DialogFragmentStyle.NoTitle, Android.Resource.Style.ThemeHoloDialog);

            DisplayMetrics metrics = new DisplayMetrics();
            Activity.WindowManager.DefaultDisplay.GetMetrics(metrics);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_tooltip, container, false);

            RelativeLayout containerToolTip = (RelativeLayout)view.FindViewById(Resource.Id.containerToolTip);
            // The cast requires the container's parent in the layout to be a LinearLayout, or it
            // throws InvalidCastException. If Width or Height was never set, the field stays 0 and
            // that side of the box collapses to zero pixels.
            Android.Widget.LinearLayout.LayoutParams layoutParams = (Android.Widget.LinearLayout.LayoutParams)containerToolTip.LayoutParameters;
            layoutParams.Height = this.m_intHeight;
            layoutParams.Width = this.m_intWidth;
            containerToolTip.LayoutParameters = layoutParams;
            // This fragment listens on both the container and the close cross, and OnClick tells
            // them apart by view id.
            containerToolTip.SetOnClickListener(this);

            TextView toolTipText = (TextView)view.FindViewById(Resource.Id.txtToolTipText);
            toolTipText.Text = this.m_strText;
            TextView toolName = (TextView)view.FindViewById(Resource.Id.textTooltipToolName);
            toolName.Text = this.m_strName;

            ImageView imgTagImage = (ImageView)view.FindViewById(Resource.Id.imgToolTipToolImage);
            // Invisible keeps the image's space in the layout, unlike Gone.
            imgTagImage.Visibility = ViewStates.Invisible;

            ImageView imgTagCloseCross = (ImageView)view.FindViewById(Resource.Id.imgToolTipCloseCross);
            imgTagCloseCross.SetImageResource(Resource.Drawable.navigation_cancel);
            imgTagCloseCross.SetOnClickListener(this);

            return view;
        }

        public void OnClick(View v)
        {
            // Clicks on any other view are ignored.
            if (v.Id == Resource.Id.imgToolTipCloseCross || v.Id == Resource.Id.containerToolTip)
            {
                Dismiss();
            }
        }


    }
}
