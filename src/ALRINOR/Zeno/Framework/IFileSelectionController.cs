using MvvmCross.Core.ViewModels;

namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// Interface IFileSelectionController
    /// </summary>
    public interface IFileSelectionController
    {
        /// <summary>
        /// Gets the visible file Endings.
        /// </summary>
        /// <value>
        /// The visible file Endings.
        /// </value>
        string[] VisibleFileEndings { get; }
        /// <summary>
        /// Gets the progress info title.
        /// </summary>
        /// <value>The progress info title.</value>
        string ProgressInfoTitle { get; }
        /// <summary>
        /// Gets the icon id.
        /// </summary>
        /// <value>The icon id.</value>
        int IconId { get; }

        /// <summary>
        /// Receives the chosen paths and returns the subset of paths to hand on; an empty array
        /// means nothing passes on.
        /// </summary>
        string[] OnVisibleFilesSelected(string[] filePaths);
        /// <summary>
        /// Called when [files selected].
        /// </summary>
        /// <param name="layerFilePathes">The layer file pathes.</param>
        void OnFilesSelected(string[] layerFilePathes);
        /// <summary>
        /// Gets the files to delete.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <returns>System.String[].</returns>
        string[] GetFilesToDelete(string file);
        /// <summary>
        /// Cancels this instance.
        /// </summary>
        void Cancel();
        /// <summary>
        /// Called when [data item added].
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="item">The item.</param>
        void OnDataItemAdded(string path, ISelectableItemViewModel item);
    }
}
