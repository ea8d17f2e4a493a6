/*
 * Keeps itself equal to the subset of a source collection that passes a filter evaluated with a
 * freshly created repository. Any change to the source collection, or any item-level change
 * signalled through the callback given to setupItemObservation, reruns the whole setup: it drops
 * all listeners, registers them again and then re-filters.
 */
using System;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Collections;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.Collections
{
    public class SelsatiaAdvancedFilteredObservableCollection<TItem> : SelsatiaObservableCollection<TItem>, ISelsatiaAdvancedFilteredObservableCollection<TItem>
    {
        private readonly IRepositoryFactory repositoryFactory;

        public SelsatiaAdvancedFilteredObservableCollection(Func<TItem, IRepository, bool> filter, IObservableCollection<TItem> unfilteredCollection, Action<TItem, IRepository, Action, IWeakEventListenerHost> setupItemObservation, IRepositoryFactory repositoryFactory)
        {
            this.repositoryFactory = repositoryFactory;

            SetupListeningEvents(filter, unfilteredCollection, setupItemObservation);
        }

        private void SetupListeningEvents(Func<TItem, IRepository, bool> filter, IObservableCollection<TItem> sourceCollection, Action<TItem, IRepository, Action, IWeakEventListenerHost> setupItemObservation)
        {
            // Clearing first stops listeners from piling up, since every rerun registers a fresh
            // collection observer and fresh per-item observers.
            WeakEventListenerCollection.Clear();

            new CollectionObserverFactory().Observe(sourceCollection).OnChangeDo(args =>
            {
                SetupListeningEvents(filter, sourceCollection, setupItemObservation);
            }).Register(this);

            using (var repository = repositoryFactory.CreateRepository())
            {
                foreach (TItem item in sourceCollection)
                {
                    // The callback passed in lets each item's observer trigger a full rerun; the
                    // repository is disposed when this loop ends.
                    setupItemObservation(item, repository, () =>
                    {
                        SetupListeningEvents(filter, sourceCollection, setupItemObservation);
                    }, this);
                }
            }

            FilterItems(filter, sourceCollection);
        }

        private void FilterItems(Func<TItem, IRepository, bool> filter, IObservableCollection<TItem> sourceCollection)
        {
            using (var repository = repositoryFactory.CreateRepository())
            {
                // Materialised once, so the filter runs a single time per source item while the
                // repository is open.
                var containingItems = sourceCollection.Where(item => filter(item, repository)).ToArray();
                var itemsToAdd = containingItems.Where(item => !Items.Contains(item));
                var itemsToRemove = Items.Where(item => !(containingItems.Contains(item)));

                // Example: with source A, B, C, a filter that passes A and C, and current Items B
                // and C, B is removed, A is added and C stays in place.
                RemoveRange(itemsToRemove);
                AddRange(itemsToAdd);
            }
        }
    }
}
