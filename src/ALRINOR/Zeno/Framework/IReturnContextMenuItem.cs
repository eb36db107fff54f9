namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// Marks the context menu item that returns to the parent menu
    /// </summary>
    public interface IReturnContextMenuItem
    {
    }
}
