/*
 * An ordered, indexable collection of notifications that can be searched by integer id; it reports
 * its changes through the manager events it inherits.
 */
namespace ALRINOR.Zeno.Framework
{
    public interface INotificationManager : INotificationManagerEvents
    {
        int Count { get; }
        INotification this[int index] { get; }

        INotification Find(int nID);

        void Add(INotification notification);
        void Remove(INotification notification);
        void Insert(int index, INotification notification);
        void Update(INotification notification);
        void Clear();
    }
}
