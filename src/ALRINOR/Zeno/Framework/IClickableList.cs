using System.Collections;
using System.Collections.Generic;
using System.Windows.Input;


namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// Interface for a clickable list
    /// </summary>
    /// <typeparam name="T">the type of the list items</typeparam>
    public interface IClickableList<T>
    {
        /// <summary>
        /// Get the list items
        /// </summary>
        IList<T> ListItems { get; }


        /// <summary>
        /// Get command for item click
        /// </summary>
        ICommand ItemClickCommand { get; }
    }
}
