/*
 * Holds a named, ordered list of tools that callers fill and query by position or by ID. The Tools
 * setter copies the given sequence into a new list and turns null into an empty list, so later
 * changes to the source sequence do not reach the toolbar.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// A named toolbar holding its tools in order
    /// </summary>
    public class ToolBar : IToolBar
    {
        private List<ITool> m_lstTools = new List<ITool>();

        public ToolBar(string strName)
        {
            Name = strName;
        }

        public string Name { get; private set; }

        public int NumberOfTools
        {
            get { return m_lstTools.Count; }
        }

        public IEnumerable<ITool> Tools
        {
            get { return m_lstTools; }
            set { m_lstTools = value == null ? new List<ITool>() : value.ToList(); }
        }

        public ITool GetTool(int index)
        {
            // Index-based methods throw ArgumentOutOfRangeException outside 0 to NumberOfTools −
            // 1; InsertTool also accepts NumberOfTools, which appends the tool.
            return m_lstTools[index];
        }

        /// <summary>
        /// The tool with this ID, or null
        /// </summary>
        public ITool FindTool(Guid ID)
        {
            // If IDs repeat, the first tool in order with a matching ID is returned.
            return m_lstTools.FirstOrDefault(tool => tool.ID == ID);
        }

        public void AddTool(ITool Tool)
        {
            m_lstTools.Add(Tool);
        }

        public void InsertTool(int Index, ITool Tool)
        {
            m_lstTools.Insert(Index, Tool);
        }

        public void RemoveTool(int Index)
        {
            m_lstTools.RemoveAt(Index);
        }

        public void Clear()
        {
            m_lstTools.Clear();
        }
    }
}
