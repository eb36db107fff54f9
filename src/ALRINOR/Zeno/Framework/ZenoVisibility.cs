/*
 * Visibility states Visible, Invisible and Gone; Visible is 0 and the default.
 */
namespace ALRINOR.Zeno.Framework
{
    public enum ZenoVisibility
    {
        Visible,
        Invisible,
        Gone
    }
}
