/*
 * Mirrors a publisher collection as subscribers built by createSubscriber, updating on the
 * publisher's add, remove and reset events. Publishers and subscribers are matched by comparing
 * the key each delegate extracts. Removed subscribers can optionally be disposed.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Universal.Collections
{
	public class SelsatiaSyncedObservableCollection<TPublisher,TSubscriber> : SelsatiaObservableCollection<TSubscriber>
	{
		public SelsatiaSyncedObservableCollection(Func<TSubscriber, object> getSubscriberProperty, Func<TPublisher, object> getPublisherProperty, Func<TPublisher, TSubscriber> createSubscriber, IObservableCollection<TPublisher> publisher, bool disposeRemovedItems = false)
			: base()
		{
			this.disposeRemovedItems = disposeRemovedItems;
			this.getPublisherProperty = getPublisherProperty;
			this.getSubscriberProperty = getSubscriberProperty;
			this.createSubscriber = createSubscriber;
			// Existing publishers are mapped before the change observer is registered.
			Add(publisher.Select(createSubscriber));
			new CollectionObserverFactory()
				.Observe(publisher)
				.OnChangeDo(PublisherChanged)
				.Register(this);
		}

		/// <summary>
		/// Linear search by subscriber key; returns default when no item matches.
		/// </summary>
		public TSubscriber this[object identifier]=> this.FirstOrDefault(item => getSubscriberProperty(item).Equals(identifier));

		void PublisherChanged(NotifyCollectionChangedEventArgs eventArgs)
		{
			switch (eventArgs.Action)
			{
				case NotifyCollectionChangedAction.Add:
					// OfType drops items that are not TPublisher.
					var addedPublishers = eventArgs.NewItems.OfType<TPublisher>();
					Add(addedPublishers.Select(createSubscriber));
					break;
				case NotifyCollectionChangedAction.Remove:
					var removedPublishers = eventArgs.OldItems.OfType<TPublisher>();
					// A subscriber goes when its key equals the key of any removed publisher;
					// ToList fixes the set before Remove changes Items.
					var removedSubscribers = Items.Where(item => removedPublishers.Any(src => getSubscriberProperty(item).Equals(getPublisherProperty(src)))).ToList();
					Remove(removedSubscribers);
					// Disposal happens only after the subscribers are out of the collection.
					if (disposeRemovedItems && removedSubscribers != null)
						removedSubscribers.OfType<IDisposable>().ForEach(i => i.Dispose());
					break;
				case NotifyCollectionChangedAction.Reset:
					if (disposeRemovedItems)
						Items.OfType<IDisposable>().ToList().ForEach(d => d.Dispose());
					Clear();
					break;
				// Replaced or moved publishers leave the subscribers unchanged.
				case NotifyCollectionChangedAction.Replace:
				case NotifyCollectionChangedAction.Move:
					break;
				default:
					break;
			}
		}

		private readonly Func<TPublisher, object> getPublisherProperty;
		private readonly Func<TSubscriber, object> getSubscriberProperty;
		private readonly Func<TPublisher, TSubscriber> createSubscriber;
		private readonly bool disposeRemovedItems = false;
	}	
}
