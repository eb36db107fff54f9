using System;
using System.Collections.Generic;

namespace ALRINOR.Zeno.Framework
{
	/// <summary>
	/// Interface IToolBarCtrl
	/// </summary>
	public interface IToolBarCtrl
	{
		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		/// <value>The name.</value>
		string Name {get;set;}
		/// <summary>
		/// Gets the number of tools.
		/// </summary>
		/// <value>The number of tools.</value>
		int NumberOfTools { get;}
		/// <summary>
		/// Gets the tools.
		/// </summary>
		/// <value>The tools.</value>
		IEnumerable<ITool> Tools { get; set;}
		/// <summary>
		/// Gets the specified index.
		/// </summary>
		/// <value>The ITool object.</value>
		/// <param name="index">The index.</param>
		/// <returns>ITool.</returns>
		ITool this[int index] {get;}
		/// <summary>
		/// Determines whether this instance is dirty.
		/// </summary>
		/// <returns><c>true</c> if this instance is dirty; otherwise, <c>false</c>.</returns>
		bool IsDirty ();
		/// <summary>
		/// Determines whether this instance is in customizing mode.
		/// </summary>
		/// <returns><c>true</c> if this instance is in customizing mode; otherwise, <c>false</c>.</returns>
		bool IsInCustomizingMode ();
		/// <summary>
		/// Puts the in customizing mode.
		/// </summary>
		/// <param name="bInCustomizingMode">if set to <c>true</c> [b in customizing mode].</param>
		void PutInCustomizingMode (bool bInCustomizingMode);
		/// <summary>
		/// Adds the tool.
		/// </summary>
		/// <param name="Tool">The tool.</param>
		void AddTool (ITool Tool);
		/// <summary>
		/// Inserts the tool.
		/// </summary>
		/// <param name="Index">The index.</param>
		/// <param name="Tool">The tool.</param>
		void InsertTool (int Index, ITool Tool);
		/// <summary>
		/// Hides the tool.
		/// </summary>
		/// <param name="Index">The index.</param>
		void HideTool (int Index);
		/// <summary>
		/// Shows the tool.
		/// </summary>
		/// <param name="Index">The index.</param>
		void ShowTool (int Index);
		/// <summary>
		/// Moves the tool.
		/// </summary>
		/// <param name="Index">The index.</param>
		/// <param name="eDirection">The e direction.</param>
		void MoveTool(int Index, HorizontalDirection eDirection);
		/// <summary>
		/// Removes the tool.
		/// </summary>
		/// <param name="Index">The index.</param>
		void RemoveTool (int Index);
		/// <summary>
		/// Clears this instance.
		/// </summary>
		void Clear ();
	}
}
