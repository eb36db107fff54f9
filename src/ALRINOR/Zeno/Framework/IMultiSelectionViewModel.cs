using System.Windows.Input;

namespace ALRINOR.Zeno.Framework
{
	/// <summary>
	/// Commands a list view binds to for selecting, clearing, deleting and sharing several items at
	/// once.
	/// </summary>
	public interface IMultiSelectionViewModel : IMultiSelectionViewModelEvents
	{
        /// <summary>
        /// Gets the select items.
        /// </summary>
        /// <value>The select items.</value>
        ICommand SelectItems { get; }
        /// <summary>
        /// Gets the clear selection.
        /// </summary>
        /// <value>The clear selection.</value>
        ICommand ClearSelection { get; }
        /// <summary>
        /// Gets the delete selection.
        /// </summary>
        /// <value>The delete selection.</value>
        ICommand DeleteSelection { get; }
        /// <summary>
        /// Gets the share selection.
        /// </summary>
        /// <value>The share selection.</value>
        ICommand ShareSelection { get; }
    }
}
