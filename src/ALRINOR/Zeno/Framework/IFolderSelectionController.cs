using MvvmCross.Core.ViewModels;

namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// IFolderSelectionController Interface
    /// </summary>
    public interface IFolderSelectionController
    {
        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>The title.</value>
        string Title { get; set; }
        /// <summary>
        /// Called when [folder selected].
        /// </summary>
        /// <param name="path">The path.</param>
        void OnFolderSelected(string path);
        /// <summary>
        /// Gets the progress info title.
        /// </summary>
        /// <value>The progress info title.</value>
        string ProgressInfoTitle { get; }

        /// <summary>
        /// Receives the navigation bundle before a folder is chosen, so a controller can read its
        /// start-up parameters.
        /// </summary>
        void Init(IMvxBundle bundle);

        /// <summary>
        /// Cancels this instance.
        /// </summary>
        void Cancel();
    }
}
