/*
 * Keeps a list of tool buttons in step with this horizontal layout's child views: every insert,
 * move and remove changes both at the same index, and every change sets the dirty flag. Setting
 * Tools rebuilds the bar and then clears the flag, so only later edits count as changes. A button
 * click runs its tool unless the bar is in customizing mode or the tool is disabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using ALRINOR.Zeno.Framework;

namespace ALRINOR.Zeno.ZenoMobile
{
    /// <summary>
    /// The map screen's action bar: one button per tool of the bound toolbar, a click runs the
    /// tool. Hidden tools keep their place; changes made in customizing mode mark it dirty.
    /// </summary>
    public class ToolBarCtrl : LinearLayout, IToolBarCtrl
    {
        private readonly List<ToolButtonCtrl> m_lstButtons = new List<ToolButtonCtrl>();
        private bool m_bCustomizing;
        private bool m_bDirty;

        public ToolBarCtrl(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Orientation = Orientation.Horizontal;
        }

        public string Name { get; set; }

        public int NumberOfTools { get { return m_lstButtons.Count; } }

        public IEnumerable<ITool> Tools
        {
            // Builds a new list on each read, so changing it does not change the bar; hidden tools
            // are included.
            get { return m_lstButtons.Select(button => button.Tool).ToList(); }
            set
            {
                Clear();
                if (value != null)
                    foreach (ITool tool in value)
                        AddTool(tool);
                // Cleared last because Clear and each AddTool set the flag.
                m_bDirty = false;
            }
        }

        public ITool this[int index] { get { return m_lstButtons[index].Tool; } }

        public bool IsDirty() { return m_bDirty; }

        public bool IsInCustomizingMode() { return m_bCustomizing; }

        public void PutInCustomizingMode(bool bInCustomizingMode) { m_bCustomizing = bInCustomizingMode; }

        public void AddTool(ITool Tool) { InsertTool(m_lstButtons.Count, Tool); }

        public void InsertTool(int Index, ITool Tool)
        {
            var button = new ToolButtonCtrl(Context) { Tool = Tool };
            // The handler reads the mode and the tool's state at click time, not when the button
            // is added, so toggling customizing mode takes effect on existing buttons.
            button.Click += delegate
            {
                if (!m_bCustomizing && button.Tool.State != ToolState.Disabled)
                    button.Tool.Execute();
            };
            m_lstButtons.Insert(Index, button);
            AddView(button, Index);
            m_bDirty = true;
        }

        /// <summary>
        /// Gone rather than Invisible, so the button takes no space in the layout, yet it stays in
        /// the list and keeps its index.
        /// </summary>
        public void HideTool(int Index)
        {
            m_lstButtons[Index].Visibility = ViewStates.Gone;
            m_bDirty = true;
        }

        public void ShowTool(int Index)
        {
            m_lstButtons[Index].Visibility = ViewStates.Visible;
            m_bDirty = true;
        }

        /// <summary>
        /// Swaps the tool with its neighbour on that side; at the end of the bar nothing moves.
        /// </summary>
        public void MoveTool(int Index, HorizontalDirection eDirection)
        {
            // For example, Index 0 moving Left gives nTarget -1 and returns; Index 2 moving Right
            // in a bar of four gives 3, so buttons 2 and 3 trade places.
            int nTarget = eDirection == HorizontalDirection.Left ? Index - 1 : Index + 1;
            if (nTarget < 0 || nTarget >= m_lstButtons.Count)
                return;
            ToolButtonCtrl button = m_lstButtons[Index];
            m_lstButtons.RemoveAt(Index);
            RemoveView(button);
            m_lstButtons.Insert(nTarget, button);
            AddView(button, nTarget);
            m_bDirty = true;
        }

        public void RemoveTool(int Index)
        {
            RemoveView(m_lstButtons[Index]);
            m_lstButtons.RemoveAt(Index);
            m_bDirty = true;
        }

        public void Clear()
        {
            m_lstButtons.Clear();
            RemoveAllViews();
            m_bDirty = true;
        }
    }
}
