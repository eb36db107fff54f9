using System.Collections.Generic;
using Android.Widget;
using Android.Graphics;

namespace ALRINOR.Zeno.Framework
{
	/// <summary>
	/// Interface IFeatureSelector
	/// </summary>
	public interface IFeatureSelector
	{
        /// <summary>
        /// Gets or sets the parent view.
        /// </summary>
        /// <value>The parent view.</value>
        RelativeLayout ParentView { set; }
		/// <summary>
		/// Retrieves the specified index.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <returns>IFeatureTagItem.</returns>
		IFeatureTagItem this[int index]{ get; }
        /// <summary>
        /// Gets the count.
        /// </summary>
        /// <value>The count.</value>
		int Count { get; }
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="IFeatureSelector" /> is endless.
        /// </summary>
        /// <value><c>true</c> if endless; otherwise, <c>false</c>.</value>
		bool Endless { get; set; }
        /// <summary>
        /// Determines whether this instance is visible.
        /// </summary>
        /// <returns><c>true</c> if this instance is visible; otherwise, <c>false</c>.</returns>
		bool IsVisible();
		/// <summary>
		/// Adds the item.
		/// </summary>
		/// <param name="item">The item.</param>
		void AddItem (IFeatureTagItem item);
		/// <summary>
		/// Adds the items.
		/// </summary>
		/// <param name="items">The items.</param>
		void AddItems (List<IFeatureTagItem> items);
		/// <summary>
		/// Removes the item.
		/// </summary>
		/// <param name="item">The item.</param>
		void RemoveItem (IFeatureTagItem item);
		/// <summary>
		/// Removes the item.
		/// </summary>
		/// <param name="index">The index.</param>
		void RemoveItem(int index);
		/// <summary>
		/// Clears this instance.
		/// </summary>
		void Clear ();
		/// <summary>
		/// Shows the FeatureSelector.
		/// </summary>
		/// <param name="point">Position</param>
		void Show (Point point, int index);
		/// <summary>
		/// Hides this instance.
		/// </summary>
		void Hide ();
	}
}
