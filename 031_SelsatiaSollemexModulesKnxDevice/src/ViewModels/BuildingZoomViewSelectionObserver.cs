/*
 * Links the tree selection to the building sidebar. After RegisterSidebar, every change to the
 * selected-items collection calls the sidebar service's ShowSidebarOrHint. The collection observer
 * is registered with this host's weak listener collection, so UnregisterSidebar stops the reaction
 * by disposing and clearing that collection.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Ui.Interfaces;
using Selsatia.Sollemex.Core.Ui.Interfaces.Buildings;
using Selsatia.Sollemex.Modules.KnxDevices.Interfaces;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Prism.Events;

namespace Selsatia.Sollemex.Modules.KnxDevices.ViewModels
{
    internal class BuildingZoomViewSelectionObserver : IWeakEventListenerHost, IBuildingZoomViewSelectionObserver
    {
        private readonly IBuildingZoomViewSideBarService buildingZoomViewSideBarService;

        private readonly ISelectedTreeItemViewModelCollectionProvider selectedItemsProvider;

        public BuildingZoomViewSelectionObserver(ISelectedTreeItemViewModelCollectionProvider selectedItemsProvider,
            IBuildingZoomViewSideBarService buildingZoomViewSideBarService)
        {
            this.selectedItemsProvider = selectedItemsProvider;
            this.buildingZoomViewSideBarService = buildingZoomViewSideBarService;
        }

        public WeakEventListenerCollection WeakEventListenerCollection { get; } =
            new WeakEventListenerCollection();

        public void RegisterSidebar()
        {
            // The change argument is discarded because ShowSidebarOrHint re-reads the whole
            // selection and rebuilds the sidebar from scratch.
            new CollectionObserverFactory()
                .Observe(selectedItemsProvider?.SelectedItems)
                .OnChangeDo(_ => { buildingZoomViewSideBarService.ShowSidebarOrHint(); })
                .Register(this);
        }

        public void UnregisterSidebar()
        {
            // Disposing the listeners is what detaches the observer added in RegisterSidebar. It
            // also drops any other listener held in this collection.
            WeakEventListenerCollection.DisposeItemsAndClear();
        }
    }
}
