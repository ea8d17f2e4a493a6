/*
 * Decides how opening a leaf item in the building zoom view is handled. Big tiles, and any request
 * without a breadcrumb, navigate to a separate view in the zoom view's inner region. Other items
 * make the zoom view zoom into their parent location with the item selected. CanShowLeafContent
 * reports false while the assistant is running.
 */
using System;
using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Assistant;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Navigation;

namespace Selsatia.Sollemex.Core.Ui.Buildings
{
    internal class BuildingZoomViewLeafNavigator : IBuildingZoomViewLeafNavigator
    {
        private readonly INavigationRequestPerformer navigator;
        private readonly IBuildingZoomViewRegionNameProvider regionNameProvider;
        private readonly IBuildingZoomViewModel buildingZoomViewModel;
        private readonly Lazy<IObvobexMode> obvobexMode;

        public BuildingZoomViewLeafNavigator(INavigationRequestPerformer navigator,
            IBuildingZoomViewRegionNameProvider regionNameProvider, IBuildingZoomViewModel buildingZoomViewModel, Lazy<IObvobexMode> obvobexMode)
        {
            this.navigator = navigator;
            this.regionNameProvider = regionNameProvider;
            this.buildingZoomViewModel = buildingZoomViewModel;
            this.obvobexMode = obvobexMode;
        }

        public void Execute(string viewName, IIdObject id, bool withoutBreadCrumb)
        {
            // Example: a small tile with withoutBreadCrumb false zooms in place, while the same
            // tile with withoutBreadCrumb true navigates. The parameters carry the item id (null
            // when id is null) and the sidebar region name. A null navigator makes this branch do
            // nothing.
            if (buildingZoomViewModel.IsBigTile(id) || withoutBreadCrumb)
                navigator?.PerformNavigationWithParameters(viewName, this.regionNameProvider.GetInnerRegionName(), id, withoutBreadCrumb, new Dictionary<string, string>
                {
                    ["selectedId"] = id?.Id,
                    ["SideBarContentRegion"] = this.regionNameProvider.GetBuildingSidebarRegionName()
                });
            else
            {
                // The parent location becomes the new zoom level, and the item itself is passed
                // along as the selected one.
                var locationId = buildingZoomViewModel.GetParentLocationId(id);
                buildingZoomViewModel.ZoomInWithSelectedItem(locationId, id, false);
            }
        }

        public bool CanShowLeafContent(object obj)
        {
            // The Lazy is resolved here on the first call. A missing mode, or a null value, counts
            // as no assistant running, so the content may be shown.
            return !(obvobexMode?.Value?.AssistantRunning ?? false);
        }
    }
}
