/*
 * Forwards Subscribe and Unsubscribe to a lazily resolved selection observer as sidebar
 * registration and unregistration, so the observer is built on the first call rather than at
 * construction.
 */
using System;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;

namespace Selsatia.Sollemex.Modules.KnxDevices
{
    internal class BuildingZoomViewNavigationEventSubscription : IBuildingZoomViewNavigationEventSubscription
    {
        private readonly Lazy<IBuildingZoomViewSelectionObserver> sidebarService;

        public BuildingZoomViewNavigationEventSubscription(Lazy<IBuildingZoomViewSelectionObserver> sidebarService)
        {
            this.sidebarService = sidebarService;
        }

        public void Unsubscribe()
        {
            // A null Lazy turns both calls into no-ops.
            sidebarService?.Value.UnregisterSidebar();
        }

        public void Subscribe()
        {
            sidebarService?.Value.RegisterSidebar();
        }
    }
}
