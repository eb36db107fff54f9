/*
 * Defines a notification with an integer id and a read-only timestamp, which reacts to clicks.
 */
using System;

namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// The three lifetimes a notification can have.
    /// </summary>
    public enum NotificationLifetime
    { 
        Short,
        Long,
        Permanent
    }

    public interface INotification : INotificationMessageEvents
    {
        int ID { get; set; }
        string Title { get; set; }
        string Message { get; set; }
        DateTime TimeStamp { get; }
        NotificationLifetime Lifetime { get; set; }
        void OnClick();
    }
}
