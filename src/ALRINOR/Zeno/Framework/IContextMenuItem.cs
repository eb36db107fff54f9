using System;
using Android.Graphics;

namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// This interface defines a context menu item
    /// </summary>
    public interface IContextMenuItem
    {

        /// <summary>
        /// Get the menu text
        /// </summary>
        string Text { get;}


        /// <summary>
        /// Get the menu image
        /// </summary>
        Bitmap Image { get;}


        /// <summary>
        /// Get the color of the text for this menu item
        /// </summary>
        Color TextColor { get;}


        /// <summary>
        /// Get the background colors
        /// Index 0: normal color
        /// Index 1: pressed color
        /// </summary>
        Color[] BackgroundColors { get;}


        /// <summary>
        /// Get the sub menu. Null if sub menu does not exist
        /// </summary>
        IContextMenu SubMenu { get; }


        /// <summary>
        /// Execute the menu item's action
        /// </summary>
        void OnClick();


        /// <summary>
        /// Check whether this menu item is clickable
        /// If it is static, it is not clickable!
        /// </summary>
        bool IsClickable();
    }
}
