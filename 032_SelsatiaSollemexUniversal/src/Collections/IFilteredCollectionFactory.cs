using System;

namespace Selsatia.Sollemex.Universal.Collections
{
    /// <summary>
    /// Creates filtered collections that follow their source collection.
    /// </summary>
    public interface IFilteredCollectionFactory
    {
        IFilteredCollection<T> Create<T>(IObservableCollection sourceCollection, Predicate<T> filter);
    }
}
