/*
 * Routes parsed replies to callbacks registered per command, keeping one multicast Action for each
 * DistoCommands value. CommandReaderDataReceived has the signature of
 * DistoResponseReader.OnDataReceived. It turns a raw reply into event args and invokes the chain
 * stored for that Command, dropping replies that give no DistoCommandEventArgs or have no
 * handlers.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace ALRINOR.Zeno.Disto.Devices
{
    internal class DistoCommandSubscription
    {
        private readonly Dictionary<DistoCommands, Action<DistoCommandEventArgs>> m_distoSubscriptions;

        public DistoCommandSubscription()
        {
            m_distoSubscriptions = new Dictionary<DistoCommands, Action<DistoCommandEventArgs>>();
        }

        internal void AddSubscription(DistoCommands command, Action<DistoCommandEventArgs> action)
        {
            if (m_distoSubscriptions.ContainsKey(command))
            {
                // Adding the same action twice puts it in the chain twice, so it then runs twice
                // per reply.
                m_distoSubscriptions[command] += action;
            }
            else
            {
                m_distoSubscriptions[command] = action;
            }
        }

        internal void RemoveSubscription(DistoCommands command, Action<DistoCommandEventArgs> action)
        {
            if (m_distoSubscriptions.ContainsKey(command))
            {
                // Removing the last action leaves a null entry under the key, which is why
                // dispatch checks for null.
                m_distoSubscriptions[command] -= action;
            }
        }

        internal void CommandReaderDataReceived(DistoResponseReceivedArgs responseReceivedArgs)
        {
            log.Debug(String.Format("responseReceivedArgs:{0}", responseReceivedArgs.Response));
            // The as-cast yields null for any result that is not a DistoCommandEventArgs, and such
            // replies are ignored.
            var args = DistoCommandCodeHelper.CreateCommandEventArgs(responseReceivedArgs.Response) as DistoCommandEventArgs;
            if (args != null)
            {
                if (m_distoSubscriptions != null)
                {
                    if ((m_distoSubscriptions.ContainsKey(args.Command)) && (m_distoSubscriptions[args.Command] != null))
                    {
                        var handler = m_distoSubscriptions[args.Command];
                        // Locking the delegate serializes dispatches that fetched the same chain,
                        // since replies may arrive on separate threads; once Add or Remove
                        // replaces the chain, later dispatches lock a different object.
                        lock (handler)
                        {
                            handler(args);
                        }
                    }
                }
            }
        }

        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }
}
