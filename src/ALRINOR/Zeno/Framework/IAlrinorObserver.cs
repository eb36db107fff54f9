/*
 * Callback for a change notification; it carries no details of what changed.
 */
namespace ALRINOR.Zeno.Framework
{
    public interface IAlrinorObserver
    {
        void OnChanged();
    }
}
