// Stand-in for the MvvmCross 4.x Messenger plugin (MvvmCross.Plugins.Messenger): a hub of typed messages.
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Platform.Core;

namespace MvvmCross.Plugins.Messenger
{
	public abstract class MvxMessage
	{
		protected MvxMessage(object sender)
		{
			Sender = sender;
		}

		public object Sender { get; private set; }
	}

	public enum MvxReference
	{
		Weak,
		Strong
	}

	public sealed class MvxSubscriptionToken : IDisposable
	{
		private readonly Action m_disposeMe;
		// the token holds the action, so a weak subscription lives as long as its token
		private readonly object[] m_dependentObjects;

		public MvxSubscriptionToken(Guid id, Action disposeMe, params object[] dependentObjects)
		{
			Id = id;
			m_disposeMe = disposeMe;
			m_dependentObjects = dependentObjects;
		}

		public Guid Id { get; private set; }

		public void Dispose()
		{
			m_disposeMe();
		}
	}

	public interface IMvxMessenger
	{
		MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage;
		MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage;
		void Unsubscribe<TMessage>(MvxSubscriptionToken subscriptionToken) where TMessage : MvxMessage;
		void Publish<TMessage>(TMessage message) where TMessage : MvxMessage;
		void Publish(MvxMessage message);
	}

	public class MvxMessengerHub : IMvxMessenger
	{
		private class Subscription
		{
			public Guid Id;
			public Func<object, bool> Deliver;   // false once a weak action is collected
			public bool OnMainThread;
		}

		private readonly Dictionary<Type, Dictionary<Guid, Subscription>> m_subscriptions = new Dictionary<Type, Dictionary<Guid, Subscription>>();

		/// <summary>
		/// The tag is ignored in this stub, while MvvmCross 4.x keeps it on the subscription for
		/// its counts of subscriptions by tag.
		/// </summary>
		public MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage
		{
			return Add(deliveryAction, reference, tag, false);
		}

		public MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage
		{
			return Add(deliveryAction, reference, tag, true);
		}

		private MvxSubscriptionToken Add<TMessage>(Action<TMessage> deliveryAction, MvxReference reference, string tag, bool onMainThread) where TMessage : MvxMessage
		{
			if (deliveryAction == null)
				throw new ArgumentNullException(nameof(deliveryAction));
			var subscription = new Subscription { Id = Guid.NewGuid(), OnMainThread = onMainThread };
			if (reference == MvxReference.Strong)
			{
				subscription.Deliver = m =>
				{
					deliveryAction((TMessage)m);
					return true;
				};
			}
			else
			{
				var weak = new WeakReference<Action<TMessage>>(deliveryAction);
				subscription.Deliver = m =>
				{
					Action<TMessage> action;
					if (!weak.TryGetTarget(out action))
						return false;
					action((TMessage)m);
					return true;
				};
			}
			lock (m_subscriptions)
			{
				Dictionary<Guid, Subscription> list;
				if (!m_subscriptions.TryGetValue(typeof(TMessage), out list))
					m_subscriptions[typeof(TMessage)] = list = new Dictionary<Guid, Subscription>();
				list[subscription.Id] = subscription;
			}
			return new MvxSubscriptionToken(subscription.Id, () => Unsubscribe(typeof(TMessage), subscription.Id), deliveryAction);
		}

		public void Unsubscribe<TMessage>(MvxSubscriptionToken subscriptionToken) where TMessage : MvxMessage
		{
			if (subscriptionToken != null)
				Unsubscribe(typeof(TMessage), subscriptionToken.Id);
		}

		/// <summary>
		/// Subscribing and unsubscribing publish no MvxSubscriberChangeMessage in this stub, unlike
		/// the 4.x hub.
		/// </summary>
		private void Unsubscribe(Type messageType, Guid id)
		{
			lock (m_subscriptions)
			{
				Dictionary<Guid, Subscription> list;
				if (m_subscriptions.TryGetValue(messageType, out list))
					list.Remove(id);
			}
		}

		public void Publish<TMessage>(TMessage message) where TMessage : MvxMessage
		{
			// With TMessage being MvxMessage itself, this stub delivers to subscribers of that
			// exact type, whereas 4.x logs a warning and publishes nothing.
			Publish(message, typeof(TMessage));
		}

		public void Publish(MvxMessage message)
		{
			Publish(message, message.GetType());
		}

		private void Publish(MvxMessage message, Type messageType)
		{
			if (message == null)
				throw new ArgumentNullException(nameof(message));
			List<Subscription> targets;
			lock (m_subscriptions)
			{
				Dictionary<Guid, Subscription> list;
				if (!m_subscriptions.TryGetValue(messageType, out list))
					return;
				targets = list.Values.ToList();
			}
			foreach (Subscription s in targets)
			{
				// a weak subscription whose action is gone is dropped
				if (s.OnMainThread && MvxSingleton<IMvxMainThreadDispatcher>.Instance != null)
					MvxSingleton<IMvxMainThreadDispatcher>.Instance.RequestMainThreadAction(() =>
					{
						if (!s.Deliver(message))
							Unsubscribe(messageType, s.Id);
					});
				else if (!s.Deliver(message))
					Unsubscribe(messageType, s.Id);
			}
		}
	}

	public class PluginLoader : MvvmCross.Platform.Plugins.IMvxPluginLoader
	{
		public void EnsureLoaded()
		{
			MvvmCross.Platform.Mvx.RegisterSingleton<IMvxMessenger>(new MvxMessengerHub());
		}
	}
}

namespace MvvmCross.Plugins.PictureChooser
{
	// the picture chooser is loaded by the app's setup, and no code asks for a picture
	public class PluginLoader : MvvmCross.Platform.Plugins.IMvxPluginLoader
	{
		/// <summary>
		/// The body is empty in this stub, so no picture chooser task is registered, unlike the 4.x
		/// loader.
		/// </summary>
		public void EnsureLoaded()
		{
		}
	}
}
