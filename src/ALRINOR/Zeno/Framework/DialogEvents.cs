namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// This interface defines all events, published by IDialogViewModel interface
    /// </summary>
    public interface IDialogEvents
    {
        /// <summary>
        /// Raised after the dialog is closed
        /// </summary>
        event DialogEvents.OnClosedEventHandler OnClosed;
    }
}
