/*
 * Single-method contract that the WKT node classes implement to write themselves as WKT text.
 */
namespace ALRINOR.Zeno.Utilities
{
    public interface IWellKnowText
    {
        string ToWkt();
    }
}
