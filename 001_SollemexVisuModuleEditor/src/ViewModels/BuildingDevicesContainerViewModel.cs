/*
 * Container view model for the building-and-devices screen, reusing KnxContainerViewModel and only
 * naming its device side bar region.
 */
namespace Sollemex.VisuModule.Editor.ViewModels
{
    using Selsatia.Sollemex.Modules.KnxDevices.ViewModels;
    using Selsatia.Sollemex.Modules.KnxDevices.Interfaces;
    using Selsatia.Sollemex.Universal.Interfaces;

    /// <summary>
    /// The building and devices container view model.
    /// </summary>
    public class BuildingDevicesContainerViewModel : KnxContainerViewModel, IBuildingDevicesContainerViewModel
    {
        public BuildingDevicesContainerViewModel(
            IViewController viewController,
            ISelectedTreeItemViewModelCollectionProvider selectedItemsProvider)
            : base(viewController, selectedItemsProvider)
        {
            // This name must equal the one the incarnator assigns and returns from
            // DeviceSideBarRegion, so all three change together.
            this.DeviceSideBarRegionContainerName = "BuildingDevicesDeviceSideBarRegion";
        }
    }
}
