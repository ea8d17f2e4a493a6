using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq.Expressions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces.Helper;

namespace Selsatia.Sollemex.Universal.Collections
{
    /// <summary>
    /// Creates <see cref="SynchronizedObservedPropertyCollection{T}"/>s; the caller keeps the
    /// result for as long as the property is to be watched.
    /// </summary>
    public class SynchronizedObservedPropertyCollectionFactory : ISynchronizedObservedPropertyCollectionFactory
    {
        private readonly IPropertyObserverFactory propertyObserverFactory;
        private readonly IWeakCollectionChangeEventManagerProvider weakCollectionChangeEventManagerProvider;

        public SynchronizedObservedPropertyCollectionFactory()
            : this(new PropertyObserverFactory(new WeakPropertyChangedEventManagerProvider()), new WeakCollectionChangeEventManagerProvider())
        {
        }

        public SynchronizedObservedPropertyCollectionFactory(IPropertyObserverFactory propertyObserverFactory,
                                                             IWeakCollectionChangeEventManagerProvider weakCollectionChangeEventManagerProvider)
        {
            this.propertyObserverFactory = propertyObserverFactory;
            this.weakCollectionChangeEventManagerProvider = weakCollectionChangeEventManagerProvider;
        }

        /// <summary>
        /// Builds the collection without the container.
        /// </summary>
        public static ISynchronizedObservedPropertyCollection<T> CreateStatic<T>(IObservableCollection<T> publisherCollection, string propertyName, Action<T> onPropertyChanged)
            where T : class, INotifyPropertyChanged
        {
            return new SynchronizedObservedPropertyCollectionFactory().Create(publisherCollection, propertyName, onPropertyChanged);
        }

        public ISynchronizedObservedPropertyCollection<T> Create<T>(IObservableCollection<T> publisherCollection, string propertyName, Action<T> onPropertyChanged)
            where T : class, INotifyPropertyChanged
        {
            return new SynchronizedObservedPropertyCollection<T>(publisherCollection, propertyName, onPropertyChanged, propertyObserverFactory, weakCollectionChangeEventManagerProvider);
        }

        public ISynchronizedObservedPropertyCollection<T> Create<T>(IEnumerable<T> sourceList, INotifyCollectionChanged publisher,
                                                                   Func<T, Expression<Func<object>>> propertyName, Action<T> onPropertyChanged)
            where T : class, INotifyPropertyChanged
        {
            return new SynchronizedObservedPropertyCollection<T>(sourceList, publisher, propertyName, onPropertyChanged, propertyObserverFactory, weakCollectionChangeEventManagerProvider);
        }
    }
}
