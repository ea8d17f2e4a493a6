/*
 * Restriction that validates a location paste through the objects associated with the locations.
 * For each of three association kinds and each source location, it gathers the associated objects
 * of that location and of all its child locations recursively. The combined list then goes to each
 * injected restriction service, and the first invalid result is returned, or a valid one if none
 * fails. Empty input, or input without location models, is valid.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.CopyPaste;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Types;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selsatia.Sollemex.Core.Ui.Buildings.CopyPaste
{
    public class LocationRecursiveRestrictionService : IRestrictionService
    {
        /// <summary>
        /// Association kinds to scan; each one triggers its own full recursive walk of every source
        /// location, so an object reachable through several kinds can be added more than once.
        /// </summary>
        private readonly List<QualifiedName> assoQualifed =
            new List<QualifiedName>
            {
                QualifiedName.LocationsAndChannelViewsAssociation,
                QualifiedName.ComponentsAndTypedElementAssociation,
                QualifiedName.GenericSubComponentsAndTypedElementAssociation
            };

        private readonly IRepositoryFactory repositoryFactory;
        /// <summary>
        /// The service list is resolved only on first use inside Validate, not at construction.
        /// </summary>
        private readonly Lazy<IEnumerable<IRestrictionService>> restrictionServices;

        private readonly IRestrictionResultFactory factory;

        public LocationRecursiveRestrictionService(IRepositoryFactory repositoryFactory,
            Lazy<IEnumerable<IRestrictionService>> allRestrictionServices,
            IRestrictionResultFactory restrictionResultFactory)
        {
            this.factory = restrictionResultFactory;
            this.repositoryFactory = repositoryFactory;
            this.restrictionServices = allRestrictionServices;
        }

        public IRestrictionResult Validate(IEnumerable<Contracts.ISerializedServiceObject> sources, IServiceObject target)
        {
            using (IRepository repo = this.repositoryFactory.CreateRepository())
            {
                // The lazy Select is enumerated by ToList in the other overload while repo is
                // still open; ids that do not resolve to an ILocationModel are dropped there by
                // OfType.
                var allSourceModels = sources.Select(s => repo.GetById<ILocationModel>(s.Id));
                return this.Validate(allSourceModels, target);
            }
        }

        public IRestrictionResult Validate(IEnumerable<IServiceObject> locationModels, IServiceObject target)
        {
            var locationModelsList = locationModels.OfType<ILocationModel>().ToList();

            if (locationModelsList.Any())
            {
                var associatedObjectsList = new List<IServiceObject>();

                foreach (QualifiedName qualifiedName in this.assoQualifed)
                {
                    locationModelsList.ForEach(
                        locationModel => this.CollectAllAssociatedObjectsRecursive(
                            locationModel,
                            associatedObjectsList,
                            qualifiedName));
                }

                // Select is lazy, so services are called in order only until the first one returns
                // RestrictionOk false, and later services are not called. When none fails,
                // FirstOrDefault yields null and a new valid result is created.
                return this.restrictionServices.Value.Select(
                    rs => rs.Validate(associatedObjectsList, target)).FirstOrDefault(rr => rr.RestrictionOk == false)
                       ?? factory.CreateValidRestrictionResult();
            }

            return factory.CreateValidRestrictionResult();
        }

        /// <summary>
        /// Depth-first walk: adds the location's own associated objects, then recurses into each
        /// child found under the Location qualified name. A null child list ends that branch, and
        /// each level opens its own repository.
        /// </summary>
        private void CollectAllAssociatedObjectsRecursive(
            ILocationModel location,
            List<IServiceObject> functionModels,
            QualifiedName qualifiedName)
        {
            using (IRepository repo = this.repositoryFactory.CreateRepository())
            {
                functionModels.AddRange(this.GetAssociatedObjectsInLocation(location, qualifiedName));
                IEnumerable<ILocationModel> childLocations =
                    repo.GetChildren<ILocationModel>(location, QualifiedName.Location);

                if (childLocations == null)
                {
                    return;
                }

                childLocations.ForEach(
                    child =>
                        this.CollectAllAssociatedObjectsRecursive(
                            child,
                            functionModels,
                            qualifiedName));
            }
        }

        /// <summary>
        /// Uses a separate repository, opened only for this one lookup.
        /// </summary>
        private IEnumerable<IServiceObject> GetAssociatedObjectsInLocation(ILocationModel model, QualifiedName qualifiedName)
        {
            using (IRepository repository = this.repositoryFactory.CreateRepository())
            {
                return repository.GetAssociatedEntities<IServiceObject>(model, qualifiedName);
            }
        }
    }
}
