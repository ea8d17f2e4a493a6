using System;
using System.ComponentModel;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Universal.Collections
{
    /// <summary>
    /// The fluent forms the callers use on observable collections, handing on to the collection observer factory
    /// and the property filtered collection.
    /// </summary>
    public static class ObservableCollectionExtensions
    {
        /// <summary>
        /// Starts an observation of the collection: collection.Observe().OnChangeDo(handler).Register(host).
        /// </summary>
        public static ICollectionObserverFactory Observe(this IObservableCollection collection)
        {
            return new CollectionObserverFactory().Observe(collection);
        }

        /// <summary>
        /// A collection of the items that pass the filter, kept up to date with the source and its items' properties.
        /// </summary>
        public static IObservableCollection<T> CreateStatic<T>(this IObservableCollection<T> source, Predicate<T> filter)
            where T : class, INotifyPropertyChanged
        {
            return new SelsatiaPropertyFilteredObservableCollection<T>(filter, source);
        }
    }
}
