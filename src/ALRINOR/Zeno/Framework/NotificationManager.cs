/*
 * Keeps the app's permanent notifications in one shared, lock-guarded list and shows all the
 * others as Android toasts. Add, Insert and Update first pass each notification to ShowAsToast,
 * which shows and drops anything that is not Permanent, so only permanent notifications reach the
 * list. Each change to the list raises its event after the lock is released. Update matches by ID,
 * so a notification created with a fixed ID replaces an earlier one in place. The extension
 * methods post untitled short or long messages, which appear only as toasts.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Widget;
using log4net;

namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// The app's notifications: permanent ones are kept (newest first) and announced through the events,
    /// short and long ones are shown as a toast and not kept.
    /// </summary>
    public class NotificationManager : INotificationManager, INotificationManagerEvents
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(NotificationManager));
        /// <summary>
        /// Created together with the type; the protected constructor leaves GetInstance and
        /// subclasses as the ways to obtain an instance.
        /// </summary>
        private static readonly NotificationManager s_instance = new NotificationManager();

        /// <summary>
        /// Index 0 holds the newest entry, and every read and write takes a lock on this list.
        /// </summary>
        private readonly List<INotification> m_lstNotifications = new List<INotification>();

        public event NotificationManagerEvents.OnNotificationAddedEventHandler OnNotificationAdded;
        public event NotificationManagerEvents.OnNotificationRemovedEventHandler OnNotificationRemoved;
        public event NotificationManagerEvents.OnNotificationUpdatedEventHandler OnNotificationUpdated;
        public event NotificationManagerEvents.OnNotificationsClearedEventHandler OnNotificationsCleared;

        protected NotificationManager()
        { }

        public static NotificationManager GetInstance()
        {
            return s_instance;
        }

        public int Count
        {
            get { lock (m_lstNotifications) return m_lstNotifications.Count; }
        }

        public INotification this[int index]
        {
            // An index outside 0 to Count − 1 throws ArgumentOutOfRangeException from the list.
            get { lock (m_lstNotifications) return m_lstNotifications[index]; }
        }

        public INotification Find(int nID)
        {
            lock (m_lstNotifications)
                return m_lstNotifications.Find(item => item.ID == nID);
        }

        public void Add(INotification notification)
        {
            // Add inserts at index 0, so the list reads newest first.
            Insert(0, notification);
        }

        public void Insert(int index, INotification notification)
        {
            if (ShowAsToast(notification))
                return;
            lock (m_lstNotifications)
                m_lstNotifications.Insert(index, notification);
            // The event is raised after the lock is released, so the lock is not held while
            // handlers run.
            OnNotificationAdded?.Invoke(notification);
        }

        /// <summary>
        /// Replaces the notification with the same ID, or adds it if there is none
        /// </summary>
        public void Update(INotification notification)
        {
            if (ShowAsToast(notification))
                return;
            int index;
            lock (m_lstNotifications)
            {
                // The match is by ID only, so a notification with ID 5 replaces whichever stored
                // item has ID 5. Which event to raise is decided from the index after the lock is
                // left.
                index = m_lstNotifications.FindIndex(item => item.ID == notification.ID);
                if (index >= 0)
                    m_lstNotifications[index] = notification;
            }
            // With no match, Add inserts the notification at the front and raises
            // OnNotificationAdded instead of OnNotificationUpdated.
            if (index < 0)
                Add(notification);
            else
                OnNotificationUpdated?.Invoke(notification);
        }

        public void Remove(INotification notification)
        {
            bool bRemoved;
            lock (m_lstNotifications)
                bRemoved = m_lstNotifications.Remove(notification);
            if (bRemoved)
                OnNotificationRemoved?.Invoke(notification);
        }

        public void Clear()
        {
            lock (m_lstNotifications)
                m_lstNotifications.Clear();
            // OnNotificationsCleared fires even when the list was already empty.
            OnNotificationsCleared?.Invoke();
        }

        private bool ShowAsToast(INotification notification)
        {
            if (notification.Lifetime == NotificationLifetime.Permanent)
                return false;
            // The toast shows the message, or the title when the message is null or empty.
            string strText = string.IsNullOrEmpty(notification.Message) ? notification.Title : notification.Message;
            try
            {
                Toast.MakeText(Application.Context, strText,
                    notification.Lifetime == NotificationLifetime.Long ? ToastLength.Long : ToastLength.Short).Show();
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            // Returns true even when showing the toast threw, so the error is logged and the
            // notification is still not stored.
            return true;
        }
    }

    /// <summary>
    /// Short messages through a notification manager
    /// </summary>
    public static class NotificationManagerExtensions
    {
        public static void ShowLong(this INotificationManager manager, string strMessage)
        {
            // With Lifetime Long this goes through ShowAsToast, so it is shown but not kept in the
            // list.
            manager.Add(new Notification("", strMessage) { Lifetime = NotificationLifetime.Long });
        }

        public static void ShowShort(this INotificationManager manager, string strMessage)
        {
            manager.Add(new Notification("", strMessage) { Lifetime = NotificationLifetime.Short });
        }
    }
}
