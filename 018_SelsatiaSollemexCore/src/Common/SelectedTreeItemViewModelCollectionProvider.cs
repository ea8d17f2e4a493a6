/*
 * Holds the current selection of tree item view models in an injected observable collection and
 * keeps it consistent with project events. Adding an item first removes entries with the same Id,
 * and a pre-delete event removes entries of the deleted object. Closing a project clears the
 * collection without raising change notifications. Observed changes to the collection publish
 * BuildingZoomViewStateChangedEvent, but only while a project is open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Infrastructure.Assistant;
using Prism.Events;

namespace Selsatia.Sollemex.Core.Common
{
    public class SelectedTreeItemViewModelCollectionProvider : ISelectedTreeItemViewModelCollectionProvider, IWeakEventListenerHost
    {
        private readonly SelsatiaObservableCollection<IViewModel> selectedItems;
        private readonly BuildingZoomViewStateChangedEvent buildingZoomViewStateChangedEvent;
        private readonly Lazy<ICurrentProjectProvider> currentProjectProvider;

        /// <summary>
        /// Required by IWeakEventListenerHost; the collection observer built in the constructor
        /// registers with this host.
        /// </summary>
        public WeakEventListenerCollection WeakEventListenerCollection { get; } = new WeakEventListenerCollection();

        public SelectedTreeItemViewModelCollectionProvider(IEventAggregator eventAggregator, Lazy<ICurrentProjectProvider> currentProjectProvider, SelsatiaObservableCollection<IViewModel> observableCollection)
        {
            selectedItems = observableCollection;
            this.currentProjectProvider = currentProjectProvider;
            eventAggregator.GetEvent<ClosedProjectEvent>()?.Subscribe(_ => OnProjectClose());
            buildingZoomViewStateChangedEvent = eventAggregator.GetEvent<BuildingZoomViewStateChangedEvent>();
            // Routes every change notification of the selection to RaiseEvent.
            new CollectionObserverFactory()
                .Observe(selectedItems)
                .OnChangeDo(RaiseEvent)
                .Register(this);
            eventAggregator.GetEvent<PreDeleteEntityEvent>()?.Subscribe(OnDelete);
        }

        public SelsatiaObservableCollection<IViewModel> SelectedItems => selectedItems;

        public bool IsSingleSelection => SelectedItems?.Count == 1;

        public void AddSelectedItem(IViewModel item)
        {
            // When items are added through this method, at most one entry per Id remains.
            // Re-selecting an item moves it to the end, so GetLast returns it.
            RemoveOutdatedDuplicates(item);
            selectedItems.Add(item);
        }

        public IViewModel GetLast()
        {
            return SelectedItems.LastOrDefault();
        }

        public IEnumerator<IViewModel> GetEnumerator()
        {
            return selectedItems.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private void OnDelete(PreDeleteEntityEventArgs obj)
        {
            RemoveDeletedItems(obj.ServiceObject);
        }

        private void RemoveOutdatedDuplicates(IViewModel item)
        {
            RemoveItems(item.Id);
        }

        private void RemoveDeletedItems(IServiceObject toBeDeleted)
        {
            RemoveItems(toBeDeleted.Id);
        }

        private void RemoveItems(IIdObject id)
        {
            // ToArray takes a snapshot of the matches, so the collection is not modified while the
            // Where query is still enumerating it.
            var outdatedDuplicates = selectedItems.Where(i => i.Id.Equals(id)).ToArray();
            selectedItems.Remove(outdatedDuplicates);
        }

        private void RaiseEvent(NotifyCollectionChangedEventArgs obj)
        {
            // Lazy defers resolving the project provider until the first change. A null Lazy
            // counts as no open project.
            if (currentProjectProvider?.Value.IsProjectOpen() ?? false)
            {
                buildingZoomViewStateChangedEvent?.Publish();
            }
        }

        private void OnProjectClose()
        {
            selectedItems.ClearWithoutEventing();
        }
    }
}
