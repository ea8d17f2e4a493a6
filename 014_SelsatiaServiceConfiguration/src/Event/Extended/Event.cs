namespace Selsatia.Service.Configuration.Event.Extended
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Selsatia.BaseSystem.ExtensionMethods;
    using Selsatia.Service.Configuration.Filter;

    /// <summary>
    /// Base event bound to a dispatcher. Publish fires at once through the dispatcher, optionally
    /// passing each argument through a per-item preprocessor filter first. Subscribers are attached
    /// to the dispatcher's multicast event, so they receive whatever any event sharing that
    /// dispatcher fires; the id passed to them lets handlers tell events apart. Dispose first runs
    /// the OnDispose hook, which deferred subclasses use to flush their buffers, and then detaches
    /// every handler this instance subscribed.
    /// </summary>
    public class Event<TEventArgs> : IEvent<TEventArgs>
    {
        public Event(IEventId id, IEventDispatcher<TEventArgs> dispatcher, IFilter<TEventArgs> preProcessor = null)
        {
            if (id == null)
            {
                throw new ArgumentNullException("id");
            }

            if (dispatcher == null)
            {
                throw new ArgumentNullException("dispatcher");
            }

            this.Id = id;
            this.Dispatcher = dispatcher;
            this.preProcessor = preProcessor;
        }

        public IEventId Id { get; protected set; }

        protected readonly IEventDispatcher<TEventArgs> Dispatcher;

        /// <summary>
        /// Tracks the handlers this instance added, so Dispose removes exactly those from the
        /// shared dispatcher.
        /// </summary>
        private readonly IList<Action<IEventId, IEnumerable<TEventArgs>>> notifyActions =
            new List<Action<IEventId, IEnumerable<TEventArgs>>>();

        private readonly IFilter<TEventArgs> preProcessor;

        public void Dispose()
        {
            // OnDispose runs before handlers are detached, so events flushed by a deferred
            // subclass still reach this instance's own subscribers.
            this.OnDispose();

            if (this.notifyActions.Count > 0)
            {
                this.notifyActions.Foreach(action => this.Dispatcher.Event -= action);
            }
        }

        public virtual void OnDispose()
        {
        }

        public virtual void Publish(params TEventArgs[] args)
        {
            if (this.preProcessor != null)
            {
                var preProcessedEventList = new List<TEventArgs>();
                foreach (var state in args)
                {
                    preProcessedEventList.Add(this.preProcessor.Execute(state));
                }

                this.Dispatcher.FireEvent(this.Id, preProcessedEventList.ToArray());
            }
            else
            {
                this.Dispatcher.FireEvent(this.Id, args);
            }
        }

        public virtual void Subscribe(Action<IEventId, IEnumerable<TEventArgs>> onNotify)
        {
            this.Dispatcher.Event += onNotify;
            this.notifyActions.Add(onNotify);
        }

        public virtual void Unsubscribe(Action<IEventId, IEnumerable<TEventArgs>> onNotify)
        {
            this.Dispatcher.Event -= onNotify;

            this.notifyActions.Remove(onNotify);
        }
    }
}
