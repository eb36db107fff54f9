/*
 * Events fired when a notification is added, removed or updated, or when all notifications are
 * cleared; the notification manager interface inherits them.
 */
namespace ALRINOR.Zeno.Framework
{
    public interface INotificationManagerEvents
    {
        event NotificationManagerEvents.OnNotificationAddedEventHandler OnNotificationAdded;
        event NotificationManagerEvents.OnNotificationRemovedEventHandler OnNotificationRemoved;
        event NotificationManagerEvents.OnNotificationUpdatedEventHandler OnNotificationUpdated;
        event NotificationManagerEvents.OnNotificationsClearedEventHandler OnNotificationsCleared;

    }
}
