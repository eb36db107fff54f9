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


    /// <summary>
    /// Event handlers for context menu events
    /// </summary>
    public sealed class ContextMenuEvents
    {
        /// <summary>
        /// Event handler for the OnMenuClosed event
        /// </summary>
        public delegate void OnMenuClosedEventHandler(IContextMenuItem MenuItem);

        /// <summary>
        /// Event handler for the OnMenuExecuted event
        /// </summary>
        /// <param name="MenuItem">the menu item that was executed</param>
        public delegate void OnMenuExecutedEventHandler(IContextMenuItem MenuItem);
    }
}
