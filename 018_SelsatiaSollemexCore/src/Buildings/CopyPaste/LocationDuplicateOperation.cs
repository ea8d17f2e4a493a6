/*
 * Copies a location and its subtree during copy-paste. The private copy routine clones the
 * location under a new id from the target, gives it a copy name, and creates it in the repository.
 * It then copies zone associations, handles associations to devices, channel views, components and
 * channels, and finally recurses into child locations. The smart-index overload also places the
 * copy after a given predecessor and reports the new index.
 */
namespace Selsatia.Sollemex.Core.Buildings.CopyPaste {
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Buildings;
    using Selsatia.Sollemex.Core.Contracts.Components;
    using Selsatia.Sollemex.Core.Contracts.Operations;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Interfaces;
    using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;
    using IdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IdObject;
    using Selsatia.Sollemex.Universal.Types;

    public class LocationDuplicateOperation : IParentChildDuplicateOperation {
        readonly IModelDuplicator duplicator;
        readonly ILocationService locationService;
        readonly IParentChildHandler parentChildHandler;
        readonly IAssociationDuplicationHandler associationHandler;

        public LocationDuplicateOperation(IModelDuplicator modelDuplicator, ILocationService locationService, IParentChildHandler parentChildHandler, IAssociationDuplicationHandler associationHandler)
        {
            this.associationHandler = associationHandler;
            this.parentChildHandler = parentChildHandler;
            this.locationService = locationService;
            duplicator = modelDuplicator;
        }

        /// <summary>
        /// Copies the location, then builds a smart index from the predecessor with null as the
        /// second argument. It writes that index's value onto the copy and returns the index along
        /// with the single new location.
        /// </summary>
        public IDuplicationResult Execute(IServiceObject copyTarget, IServiceObject copyMe, IRepository repository, ISmartIndex predecessor)
        {
            var location = Internalcopy(copyTarget, copyMe, repository);
            var smartIndex = new SmartIndex(predecessor, null);
            // The index is assigned only after Internalcopy has already created the location in
            // the repository, so it is set on the returned model object.
            location.SmartIndex = smartIndex.Value;
            return new DuplicationResult(smartIndex, new IServiceObject[] { location });
        }

        public void Execute(IServiceObject copyTarget, IServiceObject copyMe, IRepository repository)
        {
            Internalcopy(copyTarget, copyMe, repository);
        }

        /// <summary>
        /// Order matters here. The name is set before Create, so the stored object carries the copy
        /// name. Associations are copied only once the new location exists, and child locations
        /// come last.
        /// </summary>
        ILocationModel Internalcopy(IServiceObject copyTarget, IServiceObject copyMe, IRepository repository)
        {
            var location = duplicator.Execute<ILocationModel>(copyMe, IdObject.CreateNewId(copyTarget, QualifiedName.Location));
            // The name is computed against copyTarget and the repository, so it can depend on what
            // already exists at the paste destination.
            locationService.SetEntityNameCopy(copyTarget, location, repository);
            repository.Create(location);
            // Zones go through CopyAssociations with the new location first, while the other kinds
            // below go through Execute with the source first.
            associationHandler.CopyAssociations(location, copyMe, QualifiedName.Zones, repository);
            associationHandler.Execute(copyMe, location, repository, new[] { QualifiedName.Devices, QualifiedName.LocationChannelViews, QualifiedName.Components, QualifiedName.GenericComponents, QualifiedName.Channels });
            // Passing Location as the child kind copies nested locations beneath the new one,
            // which repeats this whole routine at each level.
            parentChildHandler.Execute(copyMe, location, repository, new[] { QualifiedName.Location });
            return location;
        }
    }
}
