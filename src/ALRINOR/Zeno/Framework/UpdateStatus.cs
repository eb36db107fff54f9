/*
 * Whether an update is available; None is 0 and the default.
 */
namespace ALRINOR.Zeno.Framework
{
    public enum UpdateStatus
    {
        None,
        Available
    }
}
