/*
 * Record lifecycle states: Unknown, New, Deleted, Modified and Synchronized.
 */
namespace ALRINOR.Zeno.Survey
{
    public enum ObjectState
    {
        Unknown,
        New,
        Deleted,
        Modified,
        Synchronized
    }
}
