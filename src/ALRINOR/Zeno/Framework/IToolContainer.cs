using System;
using System.Collections.Generic;

namespace ALRINOR.Zeno.Framework
{
	/// <summary>
	/// Ordered collection of tools, reached by position with GetTool or by Guid with FindTool.
	/// </summary>
	public interface IToolContainer
	{
        /// <summary>
        /// Gets the number of tools.
        /// </summary>
        /// <value>The number of tools.</value>
		int NumberOfTools{ get;}
        /// <summary>
        /// Gets the tools.
        /// </summary>
        /// <value>The tools.</value>
        IEnumerable<ITool> Tools { get; set;}
        /// <summary>
        /// Gets the tool.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>ITool.</returns>
        ITool GetTool (int index);
        /// <summary>
        /// Finds the tool.
        /// </summary>
        /// <param name="ID">The identifier.</param>
        /// <returns>ITool.</returns>
        ITool FindTool (Guid ID);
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
