using System.Collections.Generic;

namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// Interface IToolCategoryManager
    /// </summary>
    public interface IToolCategoryManager
    {
        /// <summary>
        /// Gets the categories.
        /// </summary>
        /// <value>The categories.</value>
        IEnumerable<IToolCategory> Categories { get; }
        /// <summary>
        /// Gets the category.
        /// </summary>
        /// <param name="eToolCategory">The e tool category.</param>
        /// <returns>IToolCategory.</returns>
        IToolCategory GetCategory(ToolCategoryType eToolCategory);
    }
}
