/*
 * Horizontal direction numbered from 1, so the default value 0 matches no member.
 */
namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// 横向方向
    /// </summary>
    public enum HorizontalDirection
    {
        Left = 1,
        Right
    }
}
