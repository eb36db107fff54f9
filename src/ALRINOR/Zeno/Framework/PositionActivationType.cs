/*
 * Whether a position is activated by hand or automatically.
 */
namespace ALRINOR.Zeno.Framework
{
    public enum PositionActivationType
    {
        Manual,

        Automatic
    }
}
