using Android.Graphics;
using Android.Widget;
using Android.Views;
using Java.Lang;
using System.Collections.Generic;

namespace ALRINOR.Zeno.Framework
{
	/// <summary>
	/// Interface IFeatureTag
	/// </summary>
	public interface IFeatureTag
	{
        /// <summary>
        /// Gets the count.
        /// </summary>
        /// <value>The count.</value>
        int Count { get; }
		/// <summary>
		/// Retrieves the specified index.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <returns>IFeatureTagItem.</returns>
		IFeatureTagItem this[int index]{ get; }
		/// <summary>
		/// Determines whether this instance is visible.
		/// </summary>
		/// <returns><c>true</c> if this instance is visible; otherwise, <c>false</c>.</returns>
		bool IsVisible();
		/// <summary>
		/// Adds the item.
		/// </summary>
		/// <param name="featureTag">The feature tag.</param>
		void AddItem (IFeatureTagItem featureTag);
		/// <summary>
		/// Adds the items.
		/// </summary>
		/// <param name="featureTags">The feature tags.</param>
		void AddItems (List<IFeatureTagItem> featureTags);
		/// <summary>
		/// Removes the item.
		/// </summary>
		/// <param name="featureTag">The feature tag.</param>
		void RemoveItem (IFeatureTagItem featureTag);
		/// <summary>
		/// Removes the item.
		/// </summary>
		void RemoveItem(int index);
		/// <summary>
		/// Clears this instance.
		/// </summary>
		void Clear ();
		/// <summary>
		/// Shows the specified point.
		/// </summary>
		/// <param name="point">The point.</param>
		void Show (Point point);
		/// <summary>
		/// Hides this instance.
		/// </summary>
		void Hide ();
        /// <summary>
        /// Determines whether [is add button visible].
        /// </summary>
        /// <returns><c>true</c> if [is add button visible]; otherwise, <c>false</c>.</returns>
        bool IsAddButtonVisible();
        /// <summary>
        /// Determines whether [is remove button visible].
        /// </summary>
        /// <returns><c>true</c> if [is remove button visible]; otherwise, <c>false</c>.</returns>
        bool IsRemoveButtonVisible();
        /// <summary>
        /// Sets the add button visible.
        /// </summary>
        /// <param name="bVisible">if set to <c>true</c> [b visible].</param>
        void SetAddButtonVisible(bool bVisible);
        /// <summary>
        /// Sets the remove button visible.
        /// </summary>
        /// <param name="bVisible">if set to <c>true</c> [b visible].</param>
        void SetRemoveButtonVisible(bool bVisible);
    }
}
