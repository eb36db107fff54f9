using System;
using System.Threading;

namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// A message for the user. Permanent notifications stay in the notification list, short and long ones are shown once as a toast.
    /// Each gets its own ID unless the caller sets one (a fixed ID lets a later notification replace an earlier one).
    /// </summary>
    public class Notification : INotification, INotificationMessageEvents
    {
        private static int s_nLastID = 100000;

        protected string m_strTitle;
        protected string m_strMsg;
        private DateTime m_dtTimeStamp = DateTime.Now;

        public event NotificationMessageEvents.OnNotificationClicked NotificationClicked;

        public Notification()
        {
            ID = Interlocked.Increment(ref s_nLastID);
            Lifetime = NotificationLifetime.Permanent;
        }

        public Notification(string strTitle, string strMessage)
            : this()
        {
            m_strTitle = strTitle;
            m_strMsg = strMessage;
        }

        public Notification(int nID, string strTitle, string strMessage)
            : this(strTitle, strMessage)
        {
            ID = nID;
        }

        public int ID { get; set; }

        public string Title
        {
            get { return m_strTitle; }
            set { m_strTitle = value; }
        }

        public string Message
        {
            get { return m_strMsg; }
            set { m_strMsg = value; }
        }

        public DateTime TimeStamp
        {
            get { return m_dtTimeStamp; }
        }

        public NotificationLifetime Lifetime { get; set; }

        public virtual void OnClick()
        {
            NotificationClicked?.Invoke(this);
        }
    }
}
