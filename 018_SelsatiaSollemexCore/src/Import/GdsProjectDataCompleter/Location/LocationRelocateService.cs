/*
 * Moves a relocated location entry over to the key built from its service object's id. It rewrites
 * every association that points at the entry, then replaces the entry's key in the shared entries
 * collection. It then records the entry's file name in the moved-locations patch result, either as
 * an entity to merge or as one to update. Entries, merge actions and the patch result are resolved
 * lazily on first use, so a MovedLocations bag must already be available when the method first
 * runs; MovedLocationsCompleterService arranges this by opening a scoped bag around its loop.
 */
using Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.Function.DeviceRepositoryPatcher;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Universal.Interfaces;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;
using System;
using System.Linq;

namespace Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.Location
{
    internal class LocationRelocateService : ILocationRelocateService
    {
        private readonly IEntityRetriever entityRetriever;
        private readonly IRepository repository;
        private readonly IKeyFactory keyFactory;
        private readonly IAssociationEntryPatcher associationEntryPatcher;
        /// <summary>
        /// Resolved from the runtime scope only on first access, not when the service is
        /// constructed.
        /// </summary>
        private readonly Lazy<IEntries> entries;
        private readonly Lazy<IPatchResult> moveLocationsResult;
        private readonly Lazy<IMergeActionReadonlyList> mergeActions;

        public LocationRelocateService(IEntityRetriever entityRetriever, IRepository repository, IKeyFactory keyFactory, IAssociationEntryPatcher associationEntryPatcher, IRuntimeScope scope, IPatchResultBag patchResultBag)
        {
            this.entityRetriever = entityRetriever;
            this.repository = repository;
            this.keyFactory = keyFactory;
            this.associationEntryPatcher = associationEntryPatcher;
            this.entries = new Lazy<IEntries>(scope.Resolve<IEntries>);
            this.mergeActions = new Lazy<IMergeActionReadonlyList>(scope.Resolve<IMergeActionReadonlyList>);
            // Fetched from the bag on first use, so it reads whichever MovedLocations bag is
            // current at that moment rather than at construction.
            this.moveLocationsResult = new Lazy<IPatchResult>(() => patchResultBag.GetBag(PatchResultBagName.MovedLocations));
        }

        public void UpdateAssociationsToNewTarget(IXmlEntry location)
        {
            // The entry must have a cached service object, because its Id is dereferenced without
            // a check; MovedLocationsFetcher yields only entries whose service object is cached.
            var serviceObject = repository.GetCachedModelById<IServiceObject>(location.GetEntityId());
            // Swaps the entry's current relative URI inside its full URI for the one derived from
            // the service object id; for example, a URI ending in "old.xml" with relative URI
            // "old.xml" becomes one ending in the new relative URI.
            var fileHref = location.GetUriString().Replace(location.Key.RelativeUri, keyFactory.Create(serviceObject.Id).RelativeUri);

            // ToArray takes a snapshot of the associations, so patching does not run against a
            // live enumeration.
            foreach (var assocEntry in entityRetriever.GetAssociationsAssociatedWith(location).ToArray())
            {
                // Each association is patched from the entry's old URI to the new one, and its
                // outcome is collected in the shared moved-locations result.
                associationEntryPatcher.Execute(assocEntry, location.GetUriString(), fileHref, moveLocationsResult.Value);
            }

            // The key is replaced after the associations are patched, because the retriever looks
            // them up through the entry while it is still under its old key.
            entries.Value.UpdateAndReplaceKey(location.FileName, location.GetUriString(), fileHref);
            // The merge action is looked up by the entry's original key; when it is absent,
            // nothing is recorded in the patch result.
            var mergeAction = mergeActions?.Value[location.Key];
            if (mergeAction != null)
            {
                if (mergeAction.IsMerge)
                {
                    moveLocationsResult.Value.AddEntitiesToMerge(location.FileName);
                }
                else
                {
                    moveLocationsResult.Value.AddEntitiesToUpdate(location.FileName);
                }
            }
        }
    }
}
