namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// View Model interface for accept and cancel buttons
    /// </summary>
    public interface IAcceptCancelButtonViewModel
    {
        /// <summary>
        /// Gets or sets the text of the accept button
        /// </summary>
        string AcceptButtonText { get; set; }


        /// <summary>
        /// Gets or sets the text of the cancel button
        /// </summary>
        string CancelButtonText { get; set; }
    }
}
