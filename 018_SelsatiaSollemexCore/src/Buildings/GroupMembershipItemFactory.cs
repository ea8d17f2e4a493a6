/*
 * Builds the items for a drag operation on components. CreateGroup expands the dragged items into
 * all their group members, resolves each member's association through its associated location, and
 * puts those association items ahead of the dragged items, keeping one item per Id.
 * ReplaceSubComponentsByParentComponent swaps every item the grouping service knows as an entity
 * for an item for its parent component's association. The nested AssociationResolver does the
 * repository lookups for both paths.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.AssociationsModels;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Interfaces;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Buildings;

/// <summary>
/// Erzeugt ISerializedServiceObjects für alle Gruppenmitglieder der angefassten <see cref="IComponentModelBase"/>-ISerializedServiceObjects
/// samt der zugehörigen <see cref="IAssociationModel"/>s.
/// </summary>
internal class GroupMembershipItemFactory : IGroupMembershipItemFactory
{
    /// <summary>
    /// Used by both public methods; CreateGroup and CollectParentComponents call it without a null
    /// check, while the GroupBy in ReplaceSubComponentsByParentComponent tolerates null.
    /// </summary>
    private readonly IComponentGroupingService groupingService;
    private readonly ITransferObjectFactory transferObjectFactory;
    private readonly IAssociationResolver associationResolver;

    /// <inheritdoc />
    public GroupMembershipItemFactory(IComponentGroupingService componentGroupingService, ITransferObjectFactory transferObjectFactory, IAssociationResolver associationResolver)
    {
        this.associationResolver = associationResolver;
        this.transferObjectFactory = transferObjectFactory;
        groupingService = componentGroupingService;
    }

    /// <inheritdoc />
    public IEnumerable<ISerializedServiceObject> CreateGroup(IEnumerable<ISerializedServiceObject> dragItemList)
    {
        // Materialized because the dragged items are enumerated twice: once to expand group
        // members and once in the Concat below.
        var dragItemArray = dragItemList.ToArray();

        var allComponentsAndSubComponents = GetAllComponentsAndSubComponents(dragItemArray);

        // Yields up to two associations per member, the Components one before the TypedElements
        // one, and skips members with no resolvable location.
        var componentGroupAssociations = associationResolver.ResolveCorrespondingAssociations(allComponentsAndSubComponents);
        // Association items come first, ordered through a SmartIndex wrapper around each
        // association's SmartIndex whose setter discards writes, and the dragged items follow.
        var serializedServiceObjects = componentGroupAssociations
            .OrderBy(a => new SmartIndex(() => a.SmartIndex, _ => { }))
            .Select(component => transferObjectFactory.Create(component, "group member"))
            .Concat(dragItemArray);

        // Removes duplicates by Id after the Concat, so a dragged item that is also a resolved
        // group member shows up only once.
        return serializedServiceObjects.DistinctBy(sso => sso.Id);
    }

    /// <inheritdoc />
    public IEnumerable<ISerializedServiceObject> ReplaceSubComponentsByParentComponent(
        IEnumerable<ISerializedServiceObject> serializedServiceObjects)
    {
        // The key is true when the grouping service resolves the item's Id to a component entity;
        // a null service or a null item gives false.
        var serializedServiceObjectGroups = serializedServiceObjects
            .GroupBy(serializedServiceObject => groupingService?.GetEntity<IComponentModelBase>(serializedServiceObject?.Id) != null)
            .ToArray();

        var subComponents = serializedServiceObjectGroups.Where(group => group.Key).SelectMany(group => group);
        var components = serializedServiceObjectGroups.Where(group => !group.Key).SelectMany(group => group);

        // Only the true group is replaced by parent items; items without an entity pass through
        // unchanged. Two sub-components of one parent collapse into one item through the Id
        // de-duplication.
        return CollectParentComponents(subComponents).Concat(components).DistinctBy(serializedComponents => serializedComponents.Id);
    }

    private IEnumerable<ISerializedServiceObject> CollectParentComponents(IEnumerable<ISerializedServiceObject> componentRelatedSerializedServiceObjects)
    {
        // A sub-component without a parent, or whose parent's location link cannot be resolved,
        // yields no item, as in CreateGroup.
        return componentRelatedSerializedServiceObjects
            .Select(serializedServiceObject => groupingService.GetEntity<IComponentModelBase>(serializedServiceObject.Id))
            .Select(entity => groupingService.GetParentComponent(entity))
            .WhereNotNull()
            .Select(componentModel => associationResolver.ResolveCorrespondingAssociation(componentModel, QualifiedName.Components))
            .WhereNotNull()
            .Select(associatedComponent => transferObjectFactory.Create(associatedComponent, "parent component of group"));
    }

    private IEnumerable<IComponentModelBase> GetAllComponentsAndSubComponents(IEnumerable<ISerializedServiceObject> dragItems)
    {
        // Expands each dragged Id into its full member set and keeps only component models,
        // dropping any other entity kinds.
        return dragItems
            .SelectMany(dragItem => groupingService.GetAllGroupMembers(dragItem.Id))
            .OfType<IComponentModelBase>();
    }

    internal class AssociationResolver : IAssociationResolver
    {
        private readonly IRepositoryFactory repositoryFactory;

        /// <inheritdoc />
        public AssociationResolver(IRepositoryFactory factory)
        {
            repositoryFactory = factory;
        }

        /// <inheritdoc />
        public IEnumerable<IAssociationModel> ResolveCorrespondingAssociations(IEnumerable<IComponentModelBase> entitiesInGroup)
        {
            using IRepository repo = repositoryFactory.CreateRepository();
            // A single repository serves the whole enumeration. Because this is an iterator, the
            // repository is created when enumeration starts and is disposed when it ends or is
            // abandoned.
            foreach (var entityOrAssociation in entitiesInGroup)
            {
                var containedAssociation = ResolveCorrespondingAssociation(entityOrAssociation, QualifiedName.Components, repo);
                if (containedAssociation != null)
                {
                    yield return containedAssociation;
                }

                var placedAssociation = ResolveCorrespondingAssociation(entityOrAssociation, QualifiedName.TypedElements, repo);
                if (placedAssociation != null)
                {
                    yield return placedAssociation;
                }
            }
        }

        /// <inheritdoc />
        public IAssociationModel ResolveCorrespondingAssociation(IComponentModelBase entityOrAssociation, QualifiedName qualifiedName, IRepository repository = null)
        {
            using var repo = repositoryFactory.CreateRepository(repository);

            // Two hops: the entity's first location linked via TypedElements, then, among that
            // location's entities under the requested name, the one with the entity's Id. With no
            // location the result is null, and it is also null when no entity there matches the
            // Id.
            return repo.GetAssociatedEntities<ILocationModel>(entityOrAssociation, QualifiedName.TypedElements)?.FirstOrDefault()
                is ILocationModel {} associatedLocation
                ? (IAssociationModel)repo.GetAssociatedEntities<IComponentModelBase>(associatedLocation, qualifiedName)?.FirstOrDefault(cmb => cmb.Id?.Equals(entityOrAssociation.Id) ?? false)
                : null;
        }
    }

    internal interface IAssociationResolver
    {
        IEnumerable<IAssociationModel> ResolveCorrespondingAssociations(IEnumerable<IComponentModelBase> componentDataModelGroup);

        /// <summary>
        /// The optional repository lets callers such as ResolveCorrespondingAssociations reuse one
        /// repository across several lookups.
        /// </summary>
        IAssociationModel ResolveCorrespondingAssociation(IComponentModelBase entityOrAssociation, QualifiedName qualifiedName, IRepository repository = null);
    }
}
