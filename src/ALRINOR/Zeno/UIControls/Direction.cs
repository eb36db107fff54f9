/*
 * Four directions, each naming a start edge and an opposite end edge.
 */
namespace ALRINOR.Zeno.UIControls
{
    public enum Direction
    {
        BottomToTop,
        LeftToRight,
        RightToLeft,
        TopToBottom,

    }
}
