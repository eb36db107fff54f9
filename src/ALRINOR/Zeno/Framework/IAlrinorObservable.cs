/*
 * Registers and unregisters observers that receive change callbacks.
 */
namespace ALRINOR.Zeno.Framework
{
    public interface IAlrinorObservable
    {
        void AddObserver(IAlrinorObserver observer);
        void RemoveObserver(IAlrinorObserver observer);
    }
}
