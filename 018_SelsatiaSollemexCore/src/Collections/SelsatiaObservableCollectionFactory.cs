/*
 * Builds filtered observable collections over an existing collection of service objects, giving
 * each one the repository factory received at construction so callers only supply the filter, the
 * source collection and the item observation setup.
 */
using System;
using Selsatia.Sollemex.Core.Contracts.Collections;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.Collections
{
    public class SelsatiaObservableCollectionFactory : ISelsatiaObservableCollectionFactory
    {
        private readonly IRepositoryFactory repositoryFactory;

        public SelsatiaObservableCollectionFactory(IRepositoryFactory repositoryFactory)
        {
            this.repositoryFactory = repositoryFactory;
        }

        public ISelsatiaAdvancedFilteredObservableCollection<TItem> CreateWithFilter<TItem>(
            Func<TItem, IRepository, bool> filter,
            IObservableCollection<TItem> unfilteredCollection,
            Action<TItem, IRepository, Action, IWeakEventListenerHost> setupItemObservation)
            where TItem : class, IServiceObject
        {
            // Each call returns a new, separate filtered collection, and the factory keeps no
            // reference to it.
            return new SelsatiaAdvancedFilteredObservableCollection<TItem>(filter, unfilteredCollection, setupItemObservation, this.repositoryFactory);
        }
    }
}
