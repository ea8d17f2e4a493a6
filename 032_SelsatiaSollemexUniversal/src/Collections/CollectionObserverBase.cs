/*
 * Base for classes that mirror changes of a publisher collection into a subscriber collection
 * through weak events. A constructor registers the instance with a weak collection-change
 * provider, and ReceiveWeakEvent forwards each event to PublisherCollectionChanged. That method
 * passes Add and Remove batches to the abstract Add and Remove through Dispatch.Action. Subclasses
 * turn publisher items into subscriber items and pass them to AddRange or RemoveRange. Unregister
 * detaches the listener from the same provider that attached it.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces.Helper;

namespace Selsatia.Sollemex.Universal.Collections
{
    public abstract class CollectionObserverBase<TPublisher, TSubscriber> : IWeakEventListener, ICollectionObserver<TPublisher, TSubscriber>
    {
        private const bool DefaultAddDispatch = true;
        private const bool DefaultRemoveDispatch = true;
        /// <summary>
        /// Reset passes false as Dispatch.Action's third argument, while Add and Remove pass true.
        /// </summary>
        private const bool DefaultResetDispatch = false;

        private readonly IWeakCollectionChangeEventManagerProvider weakCollectionChangeEventManagerProvider = new WeakCollectionChangeEventManagerProvider();
        private readonly INotifyCollectionChanged publisher;
        private readonly ICollection<TSubscriber> subscriber;

        /// <summary>
        /// Add and Remove receive the publisher's items of type TPublisher; CollectionSynchronizer,
        /// for example, passes them straight to AddRange and RemoveRange.
        /// </summary>
        protected abstract void Add(IEnumerable<TPublisher> newItems);

        protected abstract void Remove(IEnumerable<TPublisher> oldItems);

        protected CollectionObserverBase(INotifyCollectionChanged publisher, ICollection<TSubscriber> subscriber)
        {
            weakCollectionChangeEventManagerProvider.AddListener(publisher, this);
            this.publisher = publisher;
            this.subscriber = subscriber;
        }

        protected CollectionObserverBase(INotifyCollectionChanged publisher, ICollection<TSubscriber> subscriber, IWeakCollectionChangeEventManagerProvider weakCollectionChangeEventManagerProvider)
        {
            weakCollectionChangeEventManagerProvider.AddListener(publisher, this);
            // The provider given here replaces the default one created by the field initializer,
            // so Unregister removes the listener from the provider that registered it.
            this.weakCollectionChangeEventManagerProvider = weakCollectionChangeEventManagerProvider;
            this.publisher = publisher;
            this.subscriber = subscriber;
        }

        protected ICollection<TSubscriber> Subscriber => subscriber;

        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            PublisherCollectionChanged(e as NotifyCollectionChangedEventArgs);
            // Returning true tells the weak event manager that the event was handled.
            return true;
        }

        public void Unregister()
        {
            weakCollectionChangeEventManagerProvider.RemoveListener(publisher, this);
        }

        protected void AddRange(IEnumerable<TSubscriber> items)
        {
            // A Selsatia collection takes the whole batch in one call; any other collection gets
            // one Add per item.
            if (Subscriber is SelsatiaObservableCollection<TSubscriber>)
            {
                (Subscriber as SelsatiaObservableCollection<TSubscriber>)?.Add(items);
            }
            else
            {
                items.Foreach(i => Subscriber.Add(i));
            }
        }

        protected void RemoveRange(IEnumerable<TSubscriber> items)
        {
            if (Subscriber is SelsatiaObservableCollection<TSubscriber>)
            {
                (Subscriber as SelsatiaObservableCollection<TSubscriber>)?.Remove(items);
            }
            else
            {
                items.Foreach(model => Subscriber.Remove(model));
            }
        }

        private void PublisherCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // OfType drops items that are null or not TPublisher, and ToList fixes the
                    // batch as a list before Add runs.
                    Dispatch.Action(() => Add(e.NewItems.OfType<TPublisher>().ToList()), DispatcherPriority.Normal, DefaultAddDispatch);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    Dispatch.Action(() => Remove(e.OldItems.OfType<TPublisher>().ToList()), DispatcherPriority.Normal, DefaultRemoveDispatch);
                    break;
                case NotifyCollectionChangedAction.Replace:
                    // Replace and Move leave the subscriber unchanged.
                    break;
                case NotifyCollectionChangedAction.Move:
                    break;
                case NotifyCollectionChangedAction.Reset:
                    // Reset clears the whole subscriber, including items that did not come from
                    // this publisher.
                    Dispatch.Action(() => subscriber.Clear(), DispatcherPriority.Normal, DefaultResetDispatch);
                    break;
            }
        }
    }
}
