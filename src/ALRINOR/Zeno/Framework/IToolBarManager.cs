namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// Interface IToolBarManager
    /// </summary>
    public interface IToolBarManager
    {
        /// <summary>
        /// Updates the toolbar.
        /// </summary>
        /// <param name="ToolBar">The tool bar.</param>
        void UpdateToolbar(IToolBar ToolBar);
    }
}
