/*
 * Shows the tools of one category as a grid of ToolButtonCtrl buttons, four per row, inside a
 * vertical LinearLayout of horizontal rows built in code. The grid is built only once both a
 * category and the root layout exist, so Category can be set before or after OnCreateView, and
 * setting it again rebuilds the grid. GetToolChildAt maps a point to the button under it.
 */
using System;
using System.Reflection;
using Android.App;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using log4net;
using Orientation = Android.Widget.Orientation;

namespace ALRINOR.Zeno.Framework
{
    public class FragmentToolCategory : Fragment
    {
        #region Private Member Variables

        private static readonly ILog log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        private IToolCategory m_category = null;
        private DisplayMetrics m_dm = null;
        private LinearLayout m_layout = null;

        #endregion

        #region Member Functions
        /// <summary>
        /// Initialize base class
        /// Read display metrics
        /// </summary>
        /// <param name="savedInstanceState"></param>
        public override void OnCreate (Bundle savedInstanceState)
        {
            // The display metrics are needed for the 5 dp button margins in SetCategories. An
            // exception here is only logged and leaves m_dm null.
            try
            {
                base.OnCreate (savedInstanceState);

                m_dm = new DisplayMetrics ();
                Activity.WindowManager.DefaultDisplay.GetMetrics (m_dm);
            }
            catch (Exception ex)
            {
                log.Error (ex);
            }
        }

        /// <summary>
        /// Override on create view. Set root layout programatically.
        /// </summary>
        /// <param name="inflater"></param>
        /// <param name="container"></param>
        /// <param name="savedInstanceState"></param>
        /// <returns></returns>
        public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            m_layout = new LinearLayout (Activity);
            m_layout.Orientation = Orientation.Vertical;

            //set categories
            try
            {
                // Builds the grid now if Category was set before the view existed.
                if (m_category != null)
                {
                    SetCategories ();
                }
            }
            catch (Exception ex)
            {
                log.Error (ex);
            }

            return m_layout;
        }

        /// <summary>
        /// Finds the row whose vertical bounds contain y, then asks each of that row's buttons
        /// whether the point is inside it; y is compared with row positions within the root layout.
        /// Returns null when no button matches.
        /// </summary>
        public View GetToolChildAt(int x, int y)
        {
            Android.Widget.LinearLayout layout;
            ToolButtonCtrl btn;
            int nRows = m_layout.ChildCount;
            int nCol;

            for (int i = 0; i < nRows; i++)
            {
                layout = m_layout.GetChildAt(i) as LinearLayout;
                if (y >= layout.Top && y <= layout.Bottom)
                {
                    nCol = layout.ChildCount;
                    for (int j = 0; j < nCol; j++)
                    {
                        btn = layout.GetChildAt(j) as ToolButtonCtrl;
                        if (btn.IsInside(x, y))
                        {
                            return btn;
                        }
                    }
                }
            }
            return null;
        }


        public IToolCategory Category
        {
            set
            {
                m_category = value;
                // Until OnCreateView has created the root layout, the category is only stored.
                if (m_layout != null)
                {
                    SetCategories ();
                }
            }
        }

        #region Private Methodes
        /// <summary>
        /// Set categories
        /// </summary>
        private void SetCategories ()
        {
            // Old rows are dropped so that a repeated assignment rebuilds the grid instead of
            // appending to it.
            m_layout.RemoveAllViews ();

            // The row count is the tool count divided by 4, rounded up; for example, 10 tools give
            // 2 full rows plus a third row holding 2.
            int nRows = m_category.NumberOfTools / 4;
            int nCol  = m_category.NumberOfTools % 4;
            if (nCol != 0)
            {
                nRows++;
            }

            for (int i = 0; i < nRows; i++)
            {
                LinearLayout layout = new LinearLayout (Activity);
                layout.Orientation = Orientation.Horizontal;
                m_layout.AddView (layout);
                // AddView gave the row LinearLayout parameters, which are read back here and
                // widened to the parent's width.
                LinearLayout.LayoutParams p1 = (LinearLayout.LayoutParams)layout.LayoutParameters;
                p1.Width = ViewGroup.LayoutParams.MatchParent;
                p1.Height = ViewGroup.LayoutParams.WrapContent;
                layout.LayoutParameters = p1;

                int cols = 4;
                if (i == nRows - 1 && nCol != 0)
                {
                    cols = nCol;
                }
                for (int j = 0; j < cols; j++)
                {
                    ToolButtonCtrl btn = new ToolButtonCtrl(Activity);
                    // The tool index is row × 4 + column, so tools fill the rows left to right in
                    // order.
                    btn.Tool = m_category.GetTool(j+i*4);
                    layout.AddView(btn);
                    LinearLayout.LayoutParams p = (LinearLayout.LayoutParams)btn.LayoutParameters;
                    p.TopMargin = p.RightMargin = p.BottomMargin = p.LeftMargin = (int)(5*m_dm.Density);
                }
            }
        }
        #endregion
        #endregion
    }

}
