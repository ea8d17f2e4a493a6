using System;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.Contracts.Collections
{
    /// <summary>
    /// Service to create all different kinds of the Selsatia-specific observable types.
    /// </summary>
    public interface ISelsatiaObservableCollectionFactory
    {
        /// <summary>
        /// Creates a filtered observable collection. The filter gets each item together with a
        /// repository. setupItemObservation hooks an item up for change tracking and receives a
        /// callback Action and a weak event listener host.
        /// </summary>
        ISelsatiaAdvancedFilteredObservableCollection<TItem> CreateWithFilter<TItem>(Func<TItem, IRepository, bool> filter, IObservableCollection<TItem> unfilteredCollection, Action<TItem, IRepository, Action, IWeakEventListenerHost> setupItemObservation)
            where TItem : class, IServiceObject;
    }
}
