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


    /// <summary>
    /// Event handlers for dialog events
    /// </summary>
    public sealed class DialogEvents
    {
        /// <summary>
        /// Event handler for the OnClosed event
        /// </summary>
        /// <param name="bCancel">
        /// If true, then the cancel button of the dialog was pressed
        /// If false, then the ok button of the dialog was pressed
        /// </param>
        public delegate void OnClosedEventHandler(bool bCancel);
    }
}
