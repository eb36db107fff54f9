namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// This interface defines all events, published by IContextMenu interface
    /// </summary>
    public interface IContextMenuEvents
    {
        /// <summary>
        /// Raised after the menu was closed
        /// </summary>
        event ContextMenuEvents.OnMenuClosedEventHandler OnMenuClosed;

        /// <summary>
        /// Raised after one menu item was executed
        /// </summary>
        event ContextMenuEvents.OnMenuExecutedEventHandler OnMenuExecuted;
    }
}
