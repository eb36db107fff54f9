using System.Windows.Input;


namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// View Model interface for a dialog
    /// </summary>
    public interface IDialogViewModel : IDialogEvents
    {
        /// <summary>
        /// Gets or sets the title of the dialog
        /// </summary>
        string Title { get; set; }


        /// <summary>
        /// Gets or sets the message of the dialog
        /// </summary>
        string Message { get; set; }


        /// <summary>
        /// Gets the command that is raised if the user pushes the ok button
        /// </summary>
        ICommand Apply { get; }


        /// <summary>
        /// Gets the command that is raised if the user pushes the cancel button
        /// </summary>
        ICommand Cancel { get; }
    }
}
