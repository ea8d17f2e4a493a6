/*
 * Watches the collection of selected tiles. On each add or remove, it gathers the group members of
 * every currently selected item through the grouping service, drops duplicate ids, and publishes a
 * highlight request carrying the members keyed by id. A reset publishes the same event with no
 * members, and other change actions publish nothing.
 */
namespace Selsatia.Sollemex.Core.Buildings.StructureItemGrouping {
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Linq;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Buildings;
    using Selsatia.Sollemex.Core.Interfaces;
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.Extensions;
    using Prism.Events;

    internal class Sender : IAttachIsSelectedEmitter {
        private readonly IEventAggregator aggregator;
        private readonly IComponentGroupingService componentGroupingService;

        /// <summary>
        /// Registration happens in the constructor, so the instance reacts to selection changes
        /// from the moment it is built.
        /// </summary>
        public Sender(IObservableCollection<IViewModel> selectedTiles, IComponentGroupingService componentGroupService, IEventAggregator eventAggregator)
        {
            aggregator = eventAggregator;
            componentGroupingService = componentGroupService;
            Register(selectedTiles);
        }

        private void Register(IObservableCollection<IViewModel> selectedItems)
        {
            // The selected collection itself is passed as the weak event listener host for the
            // observer registration.
            new CollectionObserverFactory()
                .Observe(selectedItems)
                .OnChangeDo(args => OnSelectedItemsChanged(args, selectedItems))
                .Register(selectedItems as IWeakEventListenerHost);
        }

        private void OnSelectedItemsChanged(NotifyCollectionChangedEventArgs obj, IObservableCollection<IViewModel> selectedItems)
        {
            switch (obj.Action)
            {
                case NotifyCollectionChangedAction.Add:
                case NotifyCollectionChangedAction.Remove:
                    // Recomputes from the whole current selection, not just the added or removed
                    // items. The sequence is lazy and is enumerated once by ToDictionary below.
                    var groupMembers = GetAllGroupMember(selectedItems);
                    // DistinctBy is needed because ToDictionary throws on a repeated key. For
                    // example, if tiles A and B are in the same group and both selected, each
                    // yields members X and Y, and without it X would be added twice.
                    var membersById = groupMembers
                        .DistinctBy(entity => entity.Id)
                        .ToDictionary<IEntityModel, IIdObject>(entity => entity.Id);
                    aggregator.GetEvent<RequestHighGroupMembers>().Publish(new HighlightGroupMembersEventArgs(membersById));
                    break;
                case NotifyCollectionChangedAction.Reset:
                    aggregator.GetEvent<RequestHighGroupMembers>().Publish(new HighlightGroupMembersEventArgs());
                    break;
            }
        }

        /// <summary>
        /// Yields members item by item from the grouping service, so an entity shared by several
        /// selected items appears once per item until it is deduplicated above.
        /// </summary>
        IEnumerable<IEntityModel> GetAllGroupMember(IEnumerable<IViewModel> selectedStructureItems)
        {
            foreach (var structureItem in selectedStructureItems)
            {
                foreach (var member in componentGroupingService.GetAllGroupMembers(structureItem.Id))
                {
                    yield return member;
                }
            }
        }
    }
}
