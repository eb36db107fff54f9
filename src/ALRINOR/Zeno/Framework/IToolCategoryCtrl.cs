using System.Collections.Generic;

namespace ALRINOR.Zeno.Framework
{
	/// <summary>
	/// Interface IToolCategoryCtrl
	/// </summary>
	public interface IToolCategoryCtrl
	{
		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		/// <value>The name.</value>
		int Name {get;set;}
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
		/// Gets the ITool object.
		/// </summary>
		/// <value>The ITool object.</value>
		/// <param name="index">The index.</param>
		/// <returns>ITool.</returns>
		ITool this[int index] {get;}
		/// <summary>
		/// Adds the tool.
		/// </summary>
		/// <param name="Tool">The tool.</param>
		void AddTool (ITool Tool);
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
