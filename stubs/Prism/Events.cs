// Stand-in for the Prism event aggregator (Prism 6/7 "Prism.Events"; compiled with OLD_PRISM as the old
// "Microsoft.Practices.Prism.Events"). Written from the Sollemex callers: events are created once per type,
// subscribers receive each published payload on the thread they asked for, filtered as they asked.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

#if OLD_PRISM
namespace Microsoft.Practices.Prism.Events
#else
namespace Prism.Events
#endif
{
	/// <summary>Where a subscriber is called.</summary>
	public enum ThreadOption
	{
		PublisherThread,
		UIThread,
		BackgroundThread
	}

	/// <summary>Identifies one subscription; disposing it unsubscribes.</summary>
	public class SubscriptionToken : IEquatable<SubscriptionToken>, IDisposable
	{
		private readonly Guid id = Guid.NewGuid();
		private Action<SubscriptionToken> unsubscribe;

		public SubscriptionToken(Action<SubscriptionToken> unsubscribeAction)
		{
			unsubscribe = unsubscribeAction;
		}

		public bool Equals(SubscriptionToken other) => other != null && id == other.id;

		public override bool Equals(object obj) => Equals(obj as SubscriptionToken);

		public override int GetHashCode() => id.GetHashCode();

		public void Dispose()
		{
			unsubscribe?.Invoke(this);
			unsubscribe = null;
		}
	}

	/// <summary>Holds an action strongly, or weakly when the subscriber is not to be kept alive.</summary>
	internal sealed class DelegateReference
	{
		private readonly Delegate strong;
		private readonly WeakReference target;
		private readonly MethodInfo method;
		private readonly Type delegateType;

		public DelegateReference(Delegate action, bool keepAlive)
		{
			if (action == null) throw new ArgumentNullException(nameof(action));
			if (keepAlive || action.Target == null)
			{
				strong = action;
			}
			else
			{
				target = new WeakReference(action.Target);
				method = action.Method;
				delegateType = action.GetType();
			}
		}

		public Delegate Target
		{
			get
			{
				if (strong != null) return strong;
				var t = target.Target;
				return t == null ? null : Delegate.CreateDelegate(delegateType, t, method);
			}
		}

		public bool Matches(Delegate action)
		{
			if (strong != null) return strong.Equals(action);
			return action != null && ReferenceEquals(target.Target, action.Target) && method == action.Method;
		}
	}

	/// <summary>One subscriber of an event.</summary>
	public interface IEventSubscription
	{
		SubscriptionToken SubscriptionToken { get; set; }

		/// <summary>Returns the call to make for a payload, or null once the subscriber is gone.</summary>
		Action<object[]> GetExecutionStrategy();
	}

	internal sealed class EventSubscription<TPayload> : IEventSubscription
	{
		private readonly DelegateReference action;
		private readonly DelegateReference filter;
		private readonly ThreadOption threadOption;
		private readonly SynchronizationContext context;

		public EventSubscription(DelegateReference action, DelegateReference filter, ThreadOption threadOption, SynchronizationContext context)
		{
			this.action = action;
			this.filter = filter;
			this.threadOption = threadOption;
			this.context = context;
		}

		public SubscriptionToken SubscriptionToken { get; set; }

		public DelegateReference Action => action;

		public Action<object[]> GetExecutionStrategy()
		{
			var target = action.Target;
			if (target == null) return null;
			var predicate = filter?.Target;
			if (filter != null && predicate == null) return null;
			return args =>
			{
				var payload = args != null && args.Length > 0 && args[0] != null ? (TPayload)args[0] : default(TPayload);
				if (predicate != null && !((Predicate<TPayload>)predicate)(payload)) return;
				Action call = target is Action<TPayload> typed ? () => typed(payload) : (Action)(() => ((Action)target)());
				switch (threadOption)
				{
					case ThreadOption.UIThread when context != null && SynchronizationContext.Current != context:
						context.Post(_ => call(), null);
						break;
					case ThreadOption.BackgroundThread:
						Task.Run(call);
						break;
					default:
						call();
						break;
				}
			};
		}
	}

	/// <summary>Base of all events: keeps the subscriptions and delivers payloads.</summary>
	public abstract class EventBase
	{
		private readonly List<IEventSubscription> subscriptions = new List<IEventSubscription>();

		/// <summary>Context of the UI thread, set by the aggregator that created the event.</summary>
		public SynchronizationContext SynchronizationContext { get; set; }

		protected ICollection<IEventSubscription> Subscriptions => subscriptions;

		protected virtual SubscriptionToken InternalSubscribe(IEventSubscription eventSubscription)
		{
			eventSubscription.SubscriptionToken = new SubscriptionToken(Unsubscribe);
			lock (subscriptions)
			{
				subscriptions.Add(eventSubscription);
			}
			return eventSubscription.SubscriptionToken;
		}

		protected virtual void InternalPublish(params object[] arguments)
		{
			foreach (var strategy in PruneAndReturnStrategies())
			{
				strategy(arguments);
			}
		}

		public virtual void Unsubscribe(SubscriptionToken token)
		{
			lock (subscriptions)
			{
				subscriptions.RemoveAll(s => s.SubscriptionToken.Equals(token));
			}
		}

		public virtual bool Contains(SubscriptionToken token)
		{
			lock (subscriptions)
			{
				return subscriptions.Any(s => s.SubscriptionToken.Equals(token));
			}
		}

		private List<Action<object[]>> PruneAndReturnStrategies()
		{
			var strategies = new List<Action<object[]>>();
			lock (subscriptions)
			{
				for (var i = subscriptions.Count - 1; i >= 0; i--)
				{
					var strategy = subscriptions[i].GetExecutionStrategy();
					if (strategy == null)
					{
						subscriptions.RemoveAt(i);
					}
					else
					{
						strategies.Insert(0, strategy);
					}
				}
			}
			return strategies;
		}

		internal IEventSubscription Find(Func<IEventSubscription, bool> predicate)
		{
			lock (subscriptions)
			{
				return subscriptions.FirstOrDefault(predicate);
			}
		}
	}

	/// <summary>An event that carries a payload of type <typeparamref name="TPayload"/>.</summary>
	public class PubSubEvent<TPayload> : EventBase
	{
		public SubscriptionToken Subscribe(Action<TPayload> action) => Subscribe(action, ThreadOption.PublisherThread);

		public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption) => Subscribe(action, threadOption, false);

		public SubscriptionToken Subscribe(Action<TPayload> action, bool keepSubscriberReferenceAlive) => Subscribe(action, ThreadOption.PublisherThread, keepSubscriberReferenceAlive);

		public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive) => Subscribe(action, threadOption, keepSubscriberReferenceAlive, null);

		public virtual SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Predicate<TPayload> filter)
		{
			var actionReference = new DelegateReference(action, keepSubscriberReferenceAlive);
			var filterReference = filter == null ? null : new DelegateReference(filter, keepSubscriberReferenceAlive);
			return InternalSubscribe(new EventSubscription<TPayload>(actionReference, filterReference, threadOption, SynchronizationContext));
		}

		public virtual void Publish(TPayload payload) => InternalPublish(payload);

		public virtual void Unsubscribe(Action<TPayload> subscriber)
		{
			var subscription = Find(s => ((EventSubscription<TPayload>)s).Action.Matches(subscriber));
			if (subscription != null) Unsubscribe(subscription.SubscriptionToken);
		}

		public virtual bool Contains(Action<TPayload> subscriber) => Find(s => ((EventSubscription<TPayload>)s).Action.Matches(subscriber)) != null;
	}

#if OLD_PRISM
	/// <summary>The old name of <see cref="PubSubEvent{TPayload}"/>.</summary>
	public class CompositePresentationEvent<TPayload> : PubSubEvent<TPayload>
	{
	}
#else
	/// <summary>An event without payload.</summary>
	public class PubSubEvent : EventBase
	{
		public SubscriptionToken Subscribe(Action action) => Subscribe(action, ThreadOption.PublisherThread);

		public SubscriptionToken Subscribe(Action action, ThreadOption threadOption) => Subscribe(action, threadOption, false);

		public SubscriptionToken Subscribe(Action action, bool keepSubscriberReferenceAlive) => Subscribe(action, ThreadOption.PublisherThread, keepSubscriberReferenceAlive);

		public virtual SubscriptionToken Subscribe(Action action, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
		{
			return InternalSubscribe(new EventSubscription<object>(new DelegateReference(action, keepSubscriberReferenceAlive), null, threadOption, SynchronizationContext));
		}

		public virtual void Publish() => InternalPublish();

		public virtual void Unsubscribe(Action subscriber)
		{
			var subscription = Find(s => ((EventSubscription<object>)s).Action.Matches(subscriber));
			if (subscription != null) Unsubscribe(subscription.SubscriptionToken);
		}
	}
#endif

	/// <summary>Hands out one instance per event type.</summary>
	public interface IEventAggregator
	{
		TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
	}

	public class EventAggregator : IEventAggregator
	{
		private readonly Dictionary<Type, EventBase> events = new Dictionary<Type, EventBase>();

		// Captured where the aggregator is made (the UI thread in the program), used for ThreadOption.UIThread.
		private readonly SynchronizationContext context = SynchronizationContext.Current;

		public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
		{
			lock (events)
			{
				if (!events.TryGetValue(typeof(TEventType), out var existing))
				{
					existing = new TEventType { SynchronizationContext = context };
					events[typeof(TEventType)] = existing;
				}
				return (TEventType)existing;
			}
		}
	}
}
