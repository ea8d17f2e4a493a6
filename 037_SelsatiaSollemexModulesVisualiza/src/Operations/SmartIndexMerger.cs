/*
 * Copies smart-index values from the user-data repository onto the matching cached models in the
 * project repository. It does this for locations first, then for location-to-function association
 * links. Execute awaits the user-data locations and writes each one's SmartIndex onto the cached
 * location with the same id. It then reads the association links and keeps only links of the
 * locations-and-channel-views association, one per Id. For each link it finds the function on the
 * cached location and updates that link with the function member's SortIndex. Any entry without a
 * cached counterpart is skipped, so nothing is created.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.AssociationsModels;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Projects.Merge;
using Selsatia.Sollemex.Universal.Converter;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.Visualization.Operations
{
    /// <summary>
    ///     This merger updates the smart-index of locations and their function associations in a project.
    /// </summary>
    public class SmartIndexMerger : IVisualizationMasterProjectUserDataMerger
    {
        /// <summary>
        /// Used only by ConvertoString to produce the string form that each link's Uaid is compared
        /// against.
        /// </summary>
        private readonly QualifiedNameConverter qualifiedNameConverter = new QualifiedNameConverter();

        /// <inheritdoc />
        public async Task Execute(IRepository repository, IUserDataRepository userDataRepository,
            IPhysicalDeviceModel physicalDeviceModel)
        {
            // Locations are read and updated before associations are fetched, so both steps write
            // through the same repository one after the other.
            var locationModels = await userDataRepository.GetEntities<ILocationModel>().ConfigureAwait(false);
            UpdateLocationSmartIndex(locationModels, repository);

            var associations = await userDataRepository.GetAssociations().ConfigureAwait(false);
            UpdateFunctionAssociationSmartIndex(associations, repository);
        }

        /// <summary>
        /// Only SmartIndex is copied; every other property of the cached location keeps its project
        /// value.
        /// </summary>
        private void UpdateLocationSmartIndex(IEnumerable<ILocationModel> locationModels, IRepository repository)
        {
            foreach (var locationModel in locationModels)
            {
                var cachedModel = repository.GetCachedModelById<ILocationModel>(locationModel.Id.Id);
                if (cachedModel == null)
                {
                    // User-data locations unknown to the repository are ignored rather than added.
                    continue;
                }

                cachedModel.SmartIndex = locationModel.SmartIndex;

                repository.Update(cachedModel);
            }
        }

        /// <summary>
        /// The new smart index of a link comes from the function member's SortIndex, not from a
        /// location's SmartIndex.
        /// </summary>
        private void UpdateFunctionAssociationSmartIndex(IEnumerable<IAssociationLink> associationLinkParsers,
            IRepository repository)
        {
            // Links of any other association are dropped. DistinctBy keeps the first link per Id,
            // so a link listed twice is applied only once.
            foreach (var associationLinkParser in associationLinkParsers
                .Where(assoc => (assoc.Uaid.Equals(ConvertoString(QualifiedName.LocationsAndChannelViewsAssociation))))
                .DistinctBy(associationLinkParser => associationLinkParser.Id))
            {
                // The TypedElement member is treated as the location end and the Function member
                // as the function end. With several members of one category, the first is taken.
                var locationMember = GetMemberWithType(associationLinkParser, EntityType.TypedElement);
                var functionMember = GetMemberWithType(associationLinkParser, EntityType.Function);

                UpdateAssociationSmartIndexInRepository<IFunctionModel>(locationMember, functionMember,
                    QualifiedName.LocationsAndChannelViewsAssociation, repository);
            }
        }

        /// <summary>
        /// T selects which kind of entity is searched among the location's associations; here it is
        /// always IFunctionModel. Both early returns end the update quietly.
        /// </summary>
        private void UpdateAssociationSmartIndexInRepository<T>(IBidirectionalAssociationMember locationMember,
            IBidirectionalAssociationMember changedMember, QualifiedName associationName,
            IRepository repository) where T : class, IServiceObject
        {
            // The location is resolved from the link member's IdObject.Id, so a link whose
            // location is not cached changes nothing.
            var location = repository.GetCachedModelById<ILocationModel>(locationMember.IdObject.Id);
            if (location == null)
            {
                return;
            }

            var association = GetAssociation<T>(location, associationName, changedMember.IdObject, repository);
            if (association == null)
            {
                return;
            }

            // AssociationId and Id of the found association identify the link, and the changed
            // member's SortIndex becomes its new index.
            repository.UpdateAssociationLink(association.AssociationId, association.Id, changedMember.SortIndex);
        }

        /// <summary>
        /// Searches the entities of type T associated with the location under associationName for
        /// the first whose Id.Id equals the given id. The "as" cast yields null when there is no
        /// match or the match is not an IAssociationModel.
        /// </summary>
        IAssociationModel GetAssociation<T>(
            ILocationModel location,
            QualifiedName associationName,
            IIdObject associatedEntityId,
            IRepository repository) where T : class, IServiceObject
        {
            return repository.GetAssociatedEntities<T>(location, associationName)
                .FirstOrDefault(entity => entity.Id.Id.Equals(associatedEntityId.Id)
                ) as IAssociationModel;
        }

        /// <summary>
        ///     Gets the association member of specific entity type
        /// </summary>
        /// <param name="associationLinkParser">the parsed association link</param>
        /// <param name="entityType">the entity type</param>
        /// <returns>matching member</returns>
        private IBidirectionalAssociationMember GetMemberWithType(
            IAssociationLink associationLinkParser, EntityType entityType)
        {
            // Returns null when no member has the requested category.
            return associationLinkParser.AssociationMembers.FirstOrDefault(linkItem => linkItem.Category.Equals(entityType));
        }

        /// <summary>
        ///     Converts the given QualifiedName to a string.
        /// </summary>
        /// <param name="qualifiedName">the qualified name</param>
        /// <returns>converted result</returns>
        private string ConvertoString(QualifiedName qualifiedName)
        {
            return qualifiedNameConverter.ConvertToString(qualifiedName);
        }
    }
}
