/*
 * Builds an ObservedPropertyCollection whose factory creates one property observer per item
 * through IPropertyObserverFactory. It then wraps the change source in a CollectionSynchronizer,
 * together with the weak collection-change event manager provider, and registers that synchronizer
 * on the observed collection through SetObserver.
 */
using System;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Universal.Collections
{
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq.Expressions;

    using Selsatia.Sollemex.Universal.Helper;
    using Selsatia.Sollemex.Universal.Interfaces.Helper;

    public class SynchronizedObservedPropertyCollection<T> : ISynchronizedObservedPropertyCollection<T>
        where T : class, INotifyPropertyChanged
    {
        /// <summary>
        /// Sole state of this class; it owns the per-item observers created by the factory lambdas
        /// below.
        /// </summary>
        readonly ObservedPropertyCollection<T> observedPropertyCollection;

        public SynchronizedObservedPropertyCollection(IObservableCollection<T> publisherCollection, string propertyName, Action<T> onPropertyChanged, IPropertyObserverFactory propertyObserverFactory, IWeakCollectionChangeEventManagerProvider weakCollectionChangeEventManagerProvider, bool init = false)
        {
            // When init is true, onPropertyChanged runs for an item each time the factory handles
            // it, before its observer exists. An item that is not a T reaches the callback as
            // null, because of the as cast.
            observedPropertyCollection = new ObservedPropertyCollection<T>(publisherCollection, (publisher) =>
            {
                if (init)
                {
                    onPropertyChanged(publisher as T);
                }

                return propertyObserverFactory.Create(publisher as T, propertyName, onPropertyChanged);
            });

            // The synchronizer takes the already-built observed collection, so the field must be
            // assigned before this line.
            CollectionSynchronizer<T> collectionSynchronizer = new CollectionSynchronizer<T>(publisherCollection, this.observedPropertyCollection, weakCollectionChangeEventManagerProvider);
            observedPropertyCollection.SetObserver(collectionSynchronizer);
        }

        /// <summary>
        /// The list seeds the items, while the separate publisher supplies change notifications.
        /// The watched property is picked per item from an expression built for that item, and
        /// there is no init callback.
        /// </summary>
        public SynchronizedObservedPropertyCollection(IEnumerable<T> sourceList, INotifyCollectionChanged publisher, Func<T, Expression<Func<object>>> propertyName, Action<T> onPropertyChanged, IPropertyObserverFactory propertyObserverFactory, IWeakCollectionChangeEventManagerProvider weakCollectionChangeEventManagerProvider)
        {
            observedPropertyCollection = new ObservedPropertyCollection<T>(sourceList, (observedInstance) => propertyObserverFactory.Create(observedInstance as T, propertyName(observedInstance as T), onPropertyChanged));

            CollectionSynchronizer<T> collectionSynchronizer = new CollectionSynchronizer<T>(publisher, this.observedPropertyCollection, weakCollectionChangeEventManagerProvider);
            observedPropertyCollection.SetObserver(collectionSynchronizer);
        }
    }
}
