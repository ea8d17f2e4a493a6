/*
 * Completes merged project data by relocating locations whose stored key no longer matches their
 * service object. Repository and entity retriever are resolved lazily from the runtime scope. The
 * relocation service and the fetcher come from factory delegates that take these dependencies.
 * ExecuteOnMerge opens a scoped MovedLocations bag, relocates each moved location into it and
 * returns that bag.
 */
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Universal.Interfaces;
using System;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.Location
{
    internal class MovedLocationsCompleterService : IProjectDataCompleter
    {
        private readonly IPatchResultBag patchResultBag;
        private readonly Func<IRepository, IMovedLocationsFetcher> movedLocationsFetcherCreator;
        private readonly Func<IEntityRetriever, IRepository, ILocationRelocateService> locationRelocateServiceCreator;
        private readonly Lazy<IEntityRetriever> entityRetriever;
        private readonly Lazy<IRepository> repository;

        public MovedLocationsCompleterService(IPatchResultBag patchResultBag, IRuntimeScope scope, Func<IRepository, IMovedLocationsFetcher> movedLocationsFetcherCreator, Func<IEntityRetriever, IRepository, ILocationRelocateService> locationRelocateServiceCreator)
        {
            this.patchResultBag = patchResultBag;
            this.movedLocationsFetcherCreator = movedLocationsFetcherCreator;
            this.locationRelocateServiceCreator = locationRelocateServiceCreator;
            repository = new Lazy<IRepository>(scope.Resolve<IRepository>);
            entityRetriever = new Lazy<IEntityRetriever>(scope.Resolve<IEntityRetriever>);
        }

        /// <summary>
        /// Does nothing on import; moved locations are handled only on merge.
        /// </summary>
        public void ExecuteOnImport(System.Collections.Generic.IEnumerable<IEntry> deviceEntries)
        {
        }

        public IPatchResult ExecuteOnMerge(System.Collections.Generic.IEnumerable<IEntry> deviceEntries)
        {
            // The scope stays open until the bag has been read below, so every result recorded by
            // the relocation service lands in this bag.
            using (patchResultBag?.CreateScoped(PatchResultBagName.MovedLocations))
            {
                // If no creator delegate is given, completer is null and the fetched entries are
                // enumerated without being relocated.
                var completer = locationRelocateServiceCreator?.Invoke(entityRetriever.Value, repository.Value);
                // ToArray runs the fetcher's deferred filtering to the end before any entry's key
                // is replaced during relocation.
                foreach (var entry in movedLocationsFetcherCreator.Invoke(repository.Value).Execute(deviceEntries).ToArray())
                {
                    completer?.UpdateAssociationsToNewTarget(entry);
                }

                return patchResultBag?.GetBag(PatchResultBagName.MovedLocations);
            }
        }
    }
}
