/*
 * Rewrites the smart indices of every child and association entry under one location so they form
 * a fresh chain below a given upper bound. The changed entries are then handed to a merge handler.
 * Entries come from a retriever built over all import entries and are wrapped by the sorted entry
 * factory. They are ordered by their current index, highest first, before any value is
 * overwritten.
 */
namespace Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.SmartIndex
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Contracts.Commissioning;
    using Contracts.Buildings;
    using Contracts.Import;
    using IEntry = Selsatia.Sollemex.Core.Contracts.Import.IEntry;
    using log4net;
    using Interfaces.Import.GdsProjectDataCompleter.SmartIndex;
    using Universal;
    using Universal.Interfaces;
    using Universal.Logging;

    class SmartIndexCompleter : ISmartIndexCompleter
    {
        private readonly ISortedEntryFactory factory;
        private readonly ISortableAppItemsRetriever itemsRetriever;
        private readonly IMergeActionHandler mergeActionHandler;

        static readonly ILog Log = EnUsLogManager.GetLogger(typeof(SmartIndexComparer));

        public SmartIndexCompleter(IEnumerable<IEntry> allEntries, ISortedEntryFactory sortedEntryFactory,
            Func<IEnumerable<IEntry>, ISortableAppItemsRetriever> itemsRetriever,
            IMergeActionHandler mergeActionHandler, IAssociationIdentityFactory associationIdentityFactory, IRuntimeScope scope)
        {
            factory = sortedEntryFactory;
            this.mergeActionHandler = mergeActionHandler;
            // The retriever is built once over the full entry set and reused for every location
            // passed to Execute.
            this.itemsRetriever = itemsRetriever?.Invoke(allEntries);
        }

        public void Execute(IEntry locationEntry, string supremum)
        {
            // Materialising the sorted sequence here fixes the order once, so rewriting indices in
            // the loop cannot reshuffle it. The same entries then reach both ApplyNewIndices and
            // the merge handler.
            var incompleteEntriesBySmartIndex = GetIncompleteEntries(locationEntry).ToArray();
            // A null or empty bound falls back to the literal default.
            supremum = string.IsNullOrEmpty(supremum) ? "5"  : supremum;

            ApplyNewIndices(incompleteEntriesBySmartIndex, supremum);
            mergeActionHandler.Execute(incompleteEntriesBySmartIndex);
        }

        static void ApplyNewIndices(IEnumerable<ISortedEntry> incompleteEntriesBySmartIndex, string supremum)
        {
            var ancestor = supremum;
            foreach (var entry in incompleteEntriesBySmartIndex)
            {
                // Each new index is derived from the previous one, starting at the bound. The
                // first entry gets CreateNewIndex(null, supremum), the second CreateNewIndex(null,
                // firstNewIndex), and so on, so the new values follow the existing descending
                // order.
                var newIndex = SmartIndex.CreateNewIndex(null, ancestor);
                Log.Debug($"Replacing old smart index '{entry.SmartIndex.Value}' with '{newIndex} -> ({entry})");
                // The assignment goes through the entry's SmartIndex setter, which writes back
                // into the underlying entry, and the written value becomes the next ancestor.
                ancestor = entry.SmartIndex.Value = newIndex;
            }
        }

        IEnumerable<ISortedEntry> GetIncompleteEntries(IEntry locationEntry)
        {
            // Only entries whose parent or association points at this location are returned here,
            // and all of them are re-indexed, not only those lacking an index.
            var children = itemsRetriever?.GetChildren(locationEntry);
            var assocs = itemsRetriever?.GetAssociations(locationEntry, SortableAppItemsCollection.AssociatedTypes);
            var allEntries = children?.Concat<IEntry>(assocs).ToArray();

            return factory.CreateSortedEntries(allEntries).OrderByDescending(sortableEntry => sortableEntry.SmartIndex);
        }
    }
}
