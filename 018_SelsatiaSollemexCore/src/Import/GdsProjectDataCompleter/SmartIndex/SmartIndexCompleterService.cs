/*
 * Drives smart index completion across an import. It finds the location entries among the imported
 * entries and asks a sorting status service, per location, whether that location's items need new
 * indices. For those that do, one completer runs with the status's upper bound. The status service
 * and the completer are each built once per call from the same entry set and shared by all
 * locations. The merge path runs the same work inside a scope on the visualization result bag and
 * returns that bag.
 */
namespace Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.SmartIndex
{
    using System;
    using System.Collections.Generic;
    using Contracts.Import;
    using Interfaces.Import.GdsProjectDataCompleter.SmartIndex;
    using Universal.Interfaces;

    class SmartIndexCompleterService : IProjectDataCompleter
    {
        private readonly ILocationFetcher entryFetcher;
        private readonly Func<IEnumerable<IEntry>, ISmartIndexCompleter> smartIndexPatcher;
        private readonly Func<IEnumerable<IEntry>, ISortingStatusService> sortingStatusServiceCreator;
        private readonly IPatchResultBag patchResultBag;
        private readonly IRuntimeScope scope;

        public SmartIndexCompleterService(ILocationFetcher entryFetcher, Func<IEnumerable<IEntry>, ISmartIndexCompleter> smartIndexPatcher,
            Func<IEnumerable<IEntry>, ISortingStatusService> sortingStatusServiceCreator, IPatchResultBag patchResultBag, IRuntimeScope scope)
        {
            this.entryFetcher = entryFetcher;
            this.smartIndexPatcher = smartIndexPatcher;
            this.sortingStatusServiceCreator = sortingStatusServiceCreator;
            this.patchResultBag = patchResultBag;
            this.scope = scope;
        }

        public void ExecuteOnImport(IEnumerable<IEntry> deviceEntries)
        {
            var locationEntries = entryFetcher.GetEntries(deviceEntries);
            var sortingStatusService = sortingStatusServiceCreator(deviceEntries);
            // With no completer factory the patcher stays null, so locations are only checked and
            // never rewritten.
            var patcher = smartIndexPatcher?.Invoke(deviceEntries);
            foreach (var locationEntry in locationEntries)
            {
                var sortingStatus = sortingStatusService.Execute(locationEntry);

                // Locations whose status says no completion is needed keep their existing indices.
                if (sortingStatus.CompletionRequired && patcher != null)
                {
                    patcher.Execute(locationEntry, sortingStatus.Supremum);
                }
            }
        }

        public IPatchResult ExecuteOnMerge(IEnumerable<IEntry> deviceEntries)
        {
            // The bag is fetched inside the using block, before the scope object is disposed, so
            // results gathered during the import pass can still be reached.
            using (patchResultBag.CreateScoped(PatchResultBagName.Visualization))
            {
                ExecuteOnImport(deviceEntries);
                return patchResultBag.GetBag(PatchResultBagName.Visualization);
            }
        }
    }
}
