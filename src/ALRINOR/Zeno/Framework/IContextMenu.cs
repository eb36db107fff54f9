using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.Views;

namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// This interface defines a context menu
    /// </summary>
    public interface IContextMenu
    {

        /// <summary>
        /// Get or set the collection of menu items
        /// </summary>
        List<IContextMenuItem> MenuItems { get; set;}


        /// <summary>
        /// Get the menu item at the given index
        /// </summary>
        IContextMenuItem this[int Index] { get;}


        /// <summary>
        /// Check whether the context menu is visible at the moment
        /// </summary>
        bool IsVisible();


        /// <summary>
        /// Add menu item
        /// </summary>
        /// <param name="Item">the new menu item</param>
        void AddItem(IContextMenuItem Item);


        /// <summary>
        /// Remove menu item
        /// </summary>
        /// <param name="Item">the menu item to remove</param>
        void RemoveItem(IContextMenuItem Item);


        /// <summary>
        /// Remove menu item
        /// </summary>
        /// <param name="Index">the index of the menu item to remove</param>
        void RemoveItem(int Index);


        /// <summary>
        /// Remove all menu items
        /// </summary>
        void Clear();


        /// <summary>
        /// Show the context menu
        /// </summary>
        void Show(ViewGroup ParentView, int nAnimationDuration);
    }
}
