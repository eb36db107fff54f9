/*
 * Lets a notification run an in-process Action. RegisterAction stores the action in a static
 * dictionary under a counter ID and returns an Intent for this activity that carries the ID as
 * extra "id"; when that intent starts the activity, OnCreate finishes it, runs the stored action
 * once and removes it.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.OS;
using log4net;
using System.Reflection;

namespace ALRINOR.Zeno.Framework
{
    // quick fix for invoking an action from the notification manager notification
    //http://stackoverflow.com/questions/8997926/pending-intent-calling-non-activity-class-on-button-click-in-notification-bar
    [Activity(MainLauncher = false, NoHistory = true)]
    public class NotificationActionActivity : Activity
    {
        /// <summary>
        /// Static, so it is shared by all instances and holds actions only for the life of the
        /// process.
        /// </summary>
        public static Dictionary<int, Action> m_actions = new Dictionary<int, Action>();
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static int s_nextId;

        public static Intent RegisterAction(Action toRegister)
        {
            var intent = new Intent(Application.Context, typeof(NotificationActionActivity));
            // The key is the next value of a counter. If that key is still taken, its action is replaced.
            int index = s_nextId++;
            intent.PutExtra("id", index);

            if(m_actions.ContainsKey(index))
            {
                m_actions[index] = toRegister;
                return intent;
            }

            m_actions.Add(index, toRegister);

            return intent;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);
                if (Intent != null)
                {
                    // Gives -1 when the extra is missing; then nothing runs unless that key is
                    // registered.
                    int index = Intent.GetIntExtra("id", -1);
                    // Finishing before invoking means the activity never stays open whatever the
                    // action does; an action that throws is logged and still removed.
                    Finish();
                    if (m_actions.ContainsKey(index))
                    {
                        try
                        {
                            m_actions[index].Invoke();
                        }
                        catch (Exception e)
                        {
                            log.Error(e);
                        }
                        m_actions.Remove(index);
                        return;
                    }
                }
            }
            catch (Exception e)
            {
                log.Error(e);
            }
        }
    }
}
