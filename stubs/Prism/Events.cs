// Stand-in for Prism 4's event aggregator (Microsoft.Practices.Prism.Events), which no registry
// serves: only the members this program calls. Subscriptions hold their delegates strongly.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Microsoft.Practices.Prism.Events
{
    public enum ThreadOption { PublisherThread, UIThread }

    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    public class EventAggregator : IEventAggregator
    {
        readonly Dictionary<Type, EventBase> events = new Dictionary<Type, EventBase>();

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (events)
            {
                if (!events.TryGetValue(typeof(TEventType), out var e))
                {
                    e = new TEventType();
                    events.Add(typeof(TEventType), e);
                }
                return (TEventType)e;
            }
        }
    }

    public class SubscriptionToken
    {
    }

    public abstract class EventBase
    {
    }

    public class CompositePresentationEvent<TPayload> : EventBase
    {
        class Subscription
        {
            public SubscriptionToken Token;
            public Action<TPayload> Action;
            public ThreadOption Option;
            public Predicate<TPayload> Filter;
            public SynchronizationContext Context;
        }

        readonly List<Subscription> subscriptions = new List<Subscription>();

        public SubscriptionToken Subscribe(Action<TPayload> action)
            => Subscribe(action, ThreadOption.PublisherThread, false, null);

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption)
            => Subscribe(action, threadOption, false, null);

        public SubscriptionToken Subscribe(Action<TPayload> action, bool keepSubscriberReferenceAlive)
            => Subscribe(action, ThreadOption.PublisherThread, keepSubscriberReferenceAlive, null);

        public virtual SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Predicate<TPayload> filter)
        {
            if (action == null) throw new ArgumentNullException(nameof(action));
            var s = new Subscription
            {
                Token = new SubscriptionToken(), Action = action, Option = threadOption, Filter = filter,
                Context = SynchronizationContext.Current
            };
            lock (subscriptions) subscriptions.Add(s);
            return s.Token;
        }

        public virtual void Publish(TPayload payload)
        {
            Subscription[] current;
            lock (subscriptions) current = subscriptions.ToArray();
            foreach (var s in current)
            {
                if (s.Filter != null && !s.Filter(payload)) continue;
                switch (s.Option)
                {
                    case ThreadOption.UIThread when s.Context != null && SynchronizationContext.Current != s.Context:
                        s.Context.Post(_ => s.Action(payload), null);
                        break;
                    default:
                        s.Action(payload);
                        break;
                }
            }
        }

        public virtual void Unsubscribe(Action<TPayload> subscriber)
        {
            lock (subscriptions) subscriptions.RemoveAll(s => s.Action == subscriber);
        }
    }
}
