/*
 * Task states numbered from 0, so an unset field reads as Unknown.
 */
namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// 任務状態列挙型
    /// </summary>
    public enum TaskState
    {
        Unknown,
        Started,
        Stopped,
        Aborted,
        Finished,
        Running
    }
}
