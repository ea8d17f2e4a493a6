/*
 * Decides what the building sidebar region shows for the current tree selection. ShowSidebarOrHint
 * clears the region and puts the device hint into it. It then runs the first item's details
 * command into the same region if exactly one item is selected, or if every selected item is a
 * location. A mixed multi-selection gets the multiple-selection view instead. Details appear only
 * while a project is open. For a location, the sidebar values are refreshed from the whole
 * selection before its details are shown.
 */
using System;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Buildings.ViewModel;
using Selsatia.Sollemex.Core.Ui.Interfaces.Buildings;
using Selsatia.Sollemex.Modules.KnxDevices.Interfaces;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using IViewController = Selsatia.Sollemex.Modules.KnxDevices.Interfaces.IViewController;

namespace Selsatia.Sollemex.Modules.KnxDevices.ViewModels
{
    internal class BuildingZoomViewSideBarService : IBuildingZoomViewSideBarService
    {
        private readonly IRegionResetter regionResetter;
        private readonly IViewController viewController;
        private readonly IBuildingSideBarViewModel buildingSideBarViewModel;
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly IBuildingZoomViewRegionNameProvider regionNameProvider;
        private readonly ISelectedTreeItemViewModelCollectionProvider selectedItemsProvider;

        public BuildingZoomViewSideBarService(IRegionResetter regionResetter, IViewController viewController,
            ISelectedTreeItemViewModelCollectionProvider selectedItemsProvider,
            IBuildingSideBarViewModel buildingSideBarViewModel, ICurrentProjectProvider currentProjectProvider,
            IBuildingZoomViewRegionNameProvider regionNameProvider)
        {
            this.selectedItemsProvider = selectedItemsProvider;
            this.regionResetter = regionResetter;
            this.viewController = viewController;
            this.buildingSideBarViewModel = buildingSideBarViewModel;
            this.currentProjectProvider = currentProjectProvider;
            this.regionNameProvider = regionNameProvider;
        }

        public void ShowSidebarOrHint()
        {
            ClearSidebars();

            // The hint is added on every call, so an empty selection leaves it as the only thing
            // put into the region.
            viewController?.ShowDeviceSideBarHint(GetTargetRegion());

            // Count, Any and All enumerate the provider itself. For example, one device shows that
            // device's details. Three locations reach the all-location branch and show the first
            // location. Two locations plus a device show the multiple-selection view.
            if (selectedItemsProvider.Count() == 1)
            {
                ShowDetails(selectedItemsProvider.FirstOrDefault());
            }
            else if (selectedItemsProvider?.Any() == true)
            {
                if (selectedItemsProvider.All(i => i is ILocationViewModel))
                {
                    ShowDetails(selectedItemsProvider.FirstOrDefault());
                }
                else
                {
                    viewController?.ShowMultipleSelection(GetTargetRegion());
                }
            }
        }

        private void ClearSidebars()
        {
            regionResetter?.ClearViews(GetTargetRegion());
        }

        private void ShowDetails(object itemViewModel)
        {
            // The comparison with true also covers a null provider, so no details are shown unless
            // an open project is confirmed.
            if (currentProjectProvider?.IsProjectOpen() != true)
            {
                return;
            }
            
            // Items that are not an IStructureItem are passed over without showing anything.
            if (itemViewModel is IStructureItem structureItem)
            {
                if (structureItem is ILocationViewModel)
                {
                    // The sidebar model receives the full selection, not just this item, and
                    // before the details command runs.
                    buildingSideBarViewModel.RefreshSideBarValues(selectedItemsProvider.SelectedItems);   
                }
                structureItem.ShowDetailsCommand.Execute(GetTargetRegion());
            }
        }

        private string GetTargetRegion()
        {
            // The same name is used for clearing, for the hint and for the details. It is null
            // when no name provider was given.
            return regionNameProvider?.GetBuildingSidebarRegionName();
        }
    }
}
