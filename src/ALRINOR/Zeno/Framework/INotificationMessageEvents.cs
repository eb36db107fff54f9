/*
 * A single event for a clicked notification, inherited by notifications.
 */
namespace ALRINOR.Zeno.Framework
{
    public interface INotificationMessageEvents
    {
        event NotificationMessageEvents.OnNotificationClicked NotificationClicked;
    }
}
