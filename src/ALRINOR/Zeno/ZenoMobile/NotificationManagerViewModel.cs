/*
 * Mirrors the notification manager's list into an observable collection for binding, with the
 * newest entries first. The constructor resolves the manager from the MvvmCross container and
 * subscribes to its add, remove, update and clear events when the manager exposes them. It then
 * copies the notifications that already exist. The commands only call back into the manager, whose
 * events then update the collection.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;

using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace ALRINOR.Zeno.ZenoMobile
{
    public class NotificationManagerViewModel : MvxViewModel
    {
        ObservableCollection<INotification> m_notifications;
        INotificationManager m_notificationManager;

        public NotificationManagerViewModel()
        {
            m_notificationManager = Mvx.Resolve<INotificationManager>();
            Notifications = new ObservableCollection<INotification>();

            INotificationManagerEvents notificationEvents = m_notificationManager as INotificationManagerEvents;
            if (notificationEvents != null)
            {
                // New notifications go in at index 0, so the view lists the latest one on top.
                notificationEvents.OnNotificationAdded += (INotification notification) => 
                {
                    m_notifications.InsertOnUiThread(0, notification);
                    
                };
                notificationEvents.OnNotificationRemoved += (INotification notification) => 
                {
                    // Looks items up by ID rather than by reference; First throws if the
                    // collection holds no item with that ID.
                    int removeIndex = m_notifications.IndexOf(m_notifications.First(item => {return notification.ID == item.ID;}));
                    m_notifications.RemoveAtOnUiThread(removeIndex);
                };
                notificationEvents.OnNotificationUpdated += (INotification notification) => 
                {
                    // An update is a remove followed by an insert at the same index, so the item
                    // keeps its position in the list.
                    int index = m_notifications.IndexOf(m_notifications.First(item => {return notification.ID == item.ID;}));
                    m_notifications.RemoveAtOnUiThread(index);
                    m_notifications.InsertOnUiThread(index, notification);
                };
                notificationEvents.OnNotificationsCleared += () => 
                {
                    m_notifications.ClearOnUiThread();
                };
            }
            
            // Notifications that already exist are appended in the manager's index order.
            for (int i = 0; i < m_notificationManager.Count; i++)
            {
                m_notifications.AddOnUiThread(m_notificationManager[i]);
            }
            
            RemoveNotification = new MvxCommand<INotification>((INotification notification) => 
            {
                m_notificationManager.Remove(notification);
            });

            ClearNotifications = new MvxCommand(() => 
            {
                m_notificationManager.Clear();
            });

            ItemClick = new MvxCommand<INotification>((INotification notification) => 
            {
                notification.OnClick();
            });
        }
 
        /// <summary>
        /// Returns the current time on every read; the value is not stored.
        /// </summary>
        public DateTime Date 
        {
            get { return DateTime.Now; }
        }

        public ObservableCollection<INotification> Notifications
        {
            get {return m_notifications;}
            // Setting the property raises PropertyChanged, so bound views pick up a replaced
            // collection.
            set {m_notifications = value; RaisePropertyChanged(() => Notifications);}
        }

        public ICommand ItemClick {get;set;}
        public ICommand RemoveNotification {get;set;}
        public ICommand ClearNotifications {get;set;}
    }
}
