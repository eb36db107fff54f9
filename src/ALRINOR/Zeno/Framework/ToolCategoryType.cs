namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// ToolCategoryType
    /// </summary>
    public enum ToolCategoryType
    {
        /// <summary>
        /// Starts at one; zero has no name.
        /// </summary>
        General = 1
    }
}
