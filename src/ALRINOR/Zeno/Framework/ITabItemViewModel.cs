/*
 * Gives a tab item view model a tab title that can be set.
 */
namespace ALRINOR.Zeno.Framework
{
    public interface ITabItemViewModel
    {

        string TabTitle { get; set; }

    }
}
