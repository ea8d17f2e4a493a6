using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Selsatia.Sollemex.Universal.Collections
{
    /// <summary>
    /// Creates observers of one property of every item of a collection.
    /// </summary>
    public interface ISynchronizedObservedPropertyCollectionFactory
    {
        ISynchronizedObservedPropertyCollection<T> Create<T>(IObservableCollection<T> publisherCollection, string propertyName, Action<T> onPropertyChanged)
            where T : class, INotifyPropertyChanged;

        ISynchronizedObservedPropertyCollection<T> Create<T>(IEnumerable<T> sourceList, INotifyCollectionChanged publisher,
                                                            Func<T, Expression<Func<object>>> propertyName, Action<T> onPropertyChanged)
            where T : class, INotifyPropertyChanged;
    }
}
