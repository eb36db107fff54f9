/*
 * Outcome of a dialog: OK, Cancel or None, numbered from 0.
 */
namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// 对话框执行的结果
    /// </summary>
    public enum DialogViewResult
    {
        OK,
        Cancel,
        None
    }
}
