using System;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// A button of a tool category that shows its tool's bitmap
    /// </summary>
    public class ToolButtonCtrl : ImageView
    {
        private ITool m_tool;

        public ToolButtonCtrl(Context context)
            : base(context)
        {
        }

        public ITool Tool
        {
            get { return m_tool; }
            set
            {
                if (m_tool is IToolEvents)
                    ((IToolEvents)m_tool).OnStateChanged -= OnToolStateChanged;
                m_tool = value;
                SetImageBitmap(m_tool == null ? null : m_tool.Bitmap);
                if (m_tool is IToolEvents)
                    ((IToolEvents)m_tool).OnStateChanged += OnToolStateChanged;
                if (m_tool != null)
                    OnToolStateChanged(m_tool.State);
            }
        }

        /// <summary>
        /// Shows the tool's state: greyed out when disabled, selected while pressed
        /// </summary>
        private void OnToolStateChanged(ToolState eNewState)
        {
            Enabled = (eNewState & ToolState.Disabled) == 0;
            Selected = (eNewState & ToolState.Pressed) != 0;
        }

        /// <summary>
        /// True if the point, in the coordinates of the row's parent, lies on this button
        /// </summary>
        public bool IsInside(int x, int y)
        {
            View row = Parent as View;
            int nLeft = Left + (row == null ? 0 : row.Left);
            int nTop = Top + (row == null ? 0 : row.Top);
            return x >= nLeft && x <= nLeft + Width && y >= nTop && y <= nTop + Height;
        }
    }
}
