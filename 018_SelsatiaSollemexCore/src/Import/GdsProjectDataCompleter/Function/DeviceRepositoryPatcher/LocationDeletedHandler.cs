/*
 * A collision handler that re-points a new function's location association when the location it
 * targets is no longer in the repository. It takes the function's first physical-device-location
 * association and loads the associated typed element. It then checks whether the repository cache
 * still holds that element as a location. If not, it picks a replacement: first a parent location
 * found recursively, otherwise the device's location. The move entry service then rewrites the
 * association end, recording into the device hashing patch result. The repository, the entity
 * retriever and the patch result are all resolved lazily.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Core.Interfaces.Import.GdsProjectDataCompleter.Function;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.Function.DeviceRepositoryPatcher
{
    internal class LocationDeletedHandler : ICollisionHandler
    {
        private readonly Lazy<IRepository> repository;
        private readonly INewFunctionLocationFinder newFunctionLocationFinder;
        private readonly IMoveEntryService moveEntryService;
        private readonly Lazy<IPatchResult> patchResult;
        private Lazy<IEntityRetriever> entityRetriever;

        public LocationDeletedHandler(IRuntimeScope scope, INewFunctionLocationFinder newFunctionLocationFinder, IMoveEntryService moveEntryService, IPatchResultBag patchResultBag)
        {
            this.newFunctionLocationFinder = newFunctionLocationFinder;
            this.moveEntryService = moveEntryService;
            repository = new Lazy<IRepository>(scope.Resolve<IRepository>);
            // Lazy keeps the first bag value it gets, so every later CheckAndResolve on this
            // instance records into that same patch result. A null bag yields a null patch result.
            patchResult = new Lazy<IPatchResult>(() => patchResultBag?.GetBag(PatchResultBagName.DeviceHashingMergeRules));
            entityRetriever = new Lazy<IEntityRetriever>(scope.Resolve<IEntityRetriever>);
        }

        public void CheckAndResolve(IXmlEntry function, IEnumerable<IEntry> deviceEntries)
        {
            // Without an entity retriever the handler does nothing.
            if (entityRetriever.Value == null)
            {
                return;
            }

            // Only the first physical-device-location association is considered; a function in no
            // location has none, and nothing to re-point.
            IAssocEntry associationToFunctionGroup = entityRetriever
                .Value
                .GetAssociationsAssociatedWith(function, QualifiedName.CPHYSICALDEVICELOCATION)
                .FirstOrDefault();

            if (associationToFunctionGroup == null)
            {
                return;
            }

            IXmlEntry functionGroup = entityRetriever.Value.GetAssociatedEntry(associationToFunctionGroup, EntityType.TypedElement);

            if (LocationWasDeleted(functionGroup))
            {
                // The parent-location search is tried first. The function's device location is
                // used only when no parent is found.
                ILocationModel newLocation = newFunctionLocationFinder.GetParentLocationRecursive(functionGroup, entityRetriever.Value)
                    ?? newFunctionLocationFinder.GetDeviceLocation(function, entityRetriever.Value);

                // If no replacement is found, a null target is passed on to MoveEntryService.
                moveEntryService.UpdateAssociationsToNewTarget(associationToFunctionGroup, EntityType.TypedElement, newLocation?.Id?.UriString, deviceEntries, patchResult.Value);
            }
        }

        private bool LocationWasDeleted(IXmlEntry location)
        {
            // A null repository also counts as deleted, because the null-conditional result is
            // null and compares equal to null.
            return repository.Value?.GetCachedModelById<ILocationModel>(location.GetEntityId()) == null;
        }
    }
}
