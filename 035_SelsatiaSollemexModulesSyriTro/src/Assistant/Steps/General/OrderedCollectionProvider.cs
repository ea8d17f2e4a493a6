/*
 * Orders locations and their associated items by smart index and finds the next sibling of an
 * item. Every query goes through GetOrdered, which wraps each entity with a smart index read from
 * its SmartIndex property and sorts by it. Child locations come from the location service, and
 * associations come from the channel-view and device collections. Neighbour lookups pick the entry
 * right after the given one by Id. A null source becomes an empty ordered sequence, while an
 * unsupported item type makes GetNeighborAssociation return null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;

namespace Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.General
{
    public class OrderedCollectionProvider : IOrderedCollectionProvider
    {
        private readonly ILocationService locationService;

        public OrderedCollectionProvider(ILocationService locationService)
        {
            this.locationService = locationService;
        }

        /// <summary>
        /// Obtains the direct children <see cref="ILocationModel"/> of a given <see cref="ILocationModel"/>.
        /// </summary>
        /// <param name="location">The parent <see cref="ILocationModel"/>.</param>
        /// <returns> The direct children <see cref="ILocationModel"/> of a given <see cref="ILocationModel"/>.</returns>
        public IEnumerable<ILocationModel> GetChildLocations(ILocationModel location)
        {
            return GetOrderedChildren(location).Select(smartIndexedLocation => smartIndexedLocation.Item1);
        }

        /// <summary>
        /// Obtains the child <see cref="IServiceObject"/> of a given <see cref="ILocationModel"/>.
        /// The children must be ordered by their smart indexes.
        /// </summary>
        /// <param name="location">An <see cref="ILocationModel"/>.</param>
        /// <returns>The child <see cref="IServiceObject"/> of a given <see cref="ILocationModel"/> ordered by their smart indizes.</returns>
        public IEnumerable<IServiceObject> GetChildAssociations(ILocationModel location)
        {
            // Only items implementing IOrderedModel are kept, since ordering needs their smart
            // index.
            return this.GetOrdered(locationService.GetAssociatedItems(location, AvailabeleItemCollections).OfType<IOrderedModel>())
                       .Select(smartIndexedAssociatedEntity => smartIndexedAssociatedEntity.Item1);
        }

        private static readonly QualifiedName[] ConfigurableItemCollections = { QualifiedName.ChannelViews, QualifiedName.Devices };

        private static readonly QualifiedName[] ConnectedItemCollections = { QualifiedName.ChannelViews };

        /// <summary>
        /// This field must stay below the two arrays it concatenates, because static initializers
        /// run in textual order and would otherwise see null.
        /// </summary>
        private static readonly QualifiedName[] AvailabeleItemCollections = ConfigurableItemCollections.Concat(ConnectedItemCollections).ToArray();

        public IServiceObject GetNeighborAssociation(ILocationModel currentLevel, IServiceObject child)
        {
            if (child == null)
            {
                throw new ArgumentNullException(nameof(child), "Can not find neighbor of null.");
            }

            // The child's type selects which collections form its sibling list.
            var orderedCollection = OrderedElements(currentLevel, child);
            if (orderedCollection == null)
            {
                return null;
            }

            // Get entries after child
            var neighborChild = orderedCollection.SkipWhile(item => !child.Id.Equals(item.Item1.Id)).Skip(1).FirstOrDefault();
            // Example: for the ordered list A, B, C, child B yields C. Child C, or a child not in
            // the list, skips every entry and yields null.
            return neighborChild?.Item1;
        }

        public ILocationModel GetNeighborLocation(ILocationModel currentLevel)
        {
            // Siblings are the ordered children of the parent that the location service returns.
            var parent = GetParentLocation(currentLevel);

            // Get entries after child
            var neighborChild = GetOrderedChildren(parent).SkipWhile(orderedLocation => !orderedLocation.Item1.Id.Equals(currentLevel.Id)).Skip(1).FirstOrDefault();
            // The result is null when the current location is last among its siblings or is not
            // found by Id.
            return neighborChild?.Item1;
        }

        public ILocationModel GetParentLocation(ILocationModel child)
        {
            return locationService.GetLocation(child);
        }

        private static IOrderedEnumerable<Tuple<T, ISmartIndex>> DefaultEmptyList<T>()
            where T : IOrderedModel
        {
            // OrderBy over an empty array gives the IOrderedEnumerable type the callers need
            // without ever comparing items.
            return Array.Empty<Tuple<T, ISmartIndex>>().OrderBy(item => item);
        }

        private IOrderedEnumerable<Tuple<IOrderedModel, ISmartIndex>> OrderedElements(ILocationModel currentLevel, IServiceObject serviceObject)
        {
            switch (serviceObject)
            {
                case IFunctionModel _:
                    return GetOrderedChildrenOfLocation(currentLevel, ConnectedItemCollections);
                case IPhysicalDeviceModel _:
                case IComponentModel _:
                    return GetOrderedChildrenOfLocation(currentLevel, ConfigurableItemCollections);
                default:
                    // Null for any other type tells GetNeighborAssociation that there is no
                    // sibling list.
                    return default;
            }
        }

        private IOrderedEnumerable<Tuple<IOrderedModel, ISmartIndex>> GetOrderedChildrenOfLocation(ILocationModel location, params QualifiedName[] collections)
        {
            return this.GetOrdered(locationService.GetAssociatedItems(location, collections).OfType<IOrderedModel>());
        }

        private IOrderedEnumerable<Tuple<ILocationModel, ISmartIndex>> GetOrderedChildren(ILocationModel parent)
        {
            return this.GetOrdered(locationService.GetChildren(parent));
        }

        private IOrderedEnumerable<Tuple<T, ISmartIndex>> GetOrdered<T>(IEnumerable<T> entities)
            where T : IOrderedModel
        {
            // The index getter reads entity.SmartIndex through a delegate, and the setter delegate
            // passed is empty. OrderBy compares the wrappers with the default comparer and is
            // stable, so equal indexes keep source order. Sorting is deferred until the result is
            // enumerated.
            return entities?.Select(entity => new Tuple<T, ISmartIndex>(entity, new SmartIndex(() => entity.SmartIndex, _ => { })))
                           .OrderBy(orderedEntity => orderedEntity.Item2)
                     ?? DefaultEmptyList<T>();
        }
    }
}
