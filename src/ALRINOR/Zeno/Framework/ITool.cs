using System;
using Android.Graphics;

namespace ALRINOR.Zeno.Framework
{
	/// <summary>
	/// Interface ITool
	/// </summary>
	public interface ITool
	{
        /// <summary>
        /// Gets the unique identifier.
        /// </summary>
        /// <value>The unique identifier.</value>
        Guid ID { get; }
		/// <summary>
		/// Gets the name.
		/// </summary>
		/// <value>The name.</value>
		string Name{ get; }
		/// <summary>
		/// Gets the category.
		/// </summary>
		/// <value>The category.</value>
		string Category {get;}
		/// <summary>
		/// Gets the description.
		/// </summary>
		/// <value>The description.</value>
		string Description {get;}
		/// <summary>
		/// Gets the tooltip.
		/// </summary>
		/// <value>The tooltip.</value>
		string Tooltip {get;}
		/// <summary>
		/// Gets the bitmap.
		/// </summary>
		/// <value>The bitmap.</value>
		Bitmap Bitmap {get;}
		/// <summary>
		/// Gets the state.
		/// </summary>
		/// <value>The state.</value>
		ToolState State{ get;}
		/// <summary>
		/// Initializes the specified application.
		/// </summary>
		/// <param name="app">The application.</param>
		void Init (IApplication app);
		/// <summary>
		/// Executes this instance.
		/// </summary>
		void Execute();
	}
}
