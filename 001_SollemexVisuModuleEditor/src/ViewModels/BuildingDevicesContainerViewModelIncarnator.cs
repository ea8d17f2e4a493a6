/*
 * Hooks the building-and-devices container into region navigation on top of
 * KnxTileContainerViewModelIncarnator. The overridden properties give the base class the names of
 * the content, header and side bar regions and of the hosting container. The constructor also
 * stamps the side bar region names onto the injected view model. On each navigation it first makes
 * the channels tab visible in the library view of the "BuildingDevicesLibraryRegion" region, and
 * only then runs the base navigation. The device side bar name appears in three places, which must
 * stay equal.
 */
namespace Sollemex.VisuModule.Editor.ViewModels
{
    #region

    using System.Linq;

    using Microsoft.Practices.Prism.Events;
    using Microsoft.Practices.Prism.Regions;
    
    using Selsatia.Sollemex.Core.Contracts.Navigation;
    using Selsatia.Sollemex.Core.Navigation;
    using Selsatia.Sollemex.Modules.KnxDevices;
    using Selsatia.Sollemex.Modules.KnxDevices.Interfaces;
    using Selsatia.Sollemex.Modules.KnxDevices.View;
    using Selsatia.Sollemex.Modules.KnxDevices.ViewModels;
    using Selsatia.Sollemex.Universal.Extensions;
    using Selsatia.Sollemex.Universal.Interfaces;

    #endregion

    public class BuildingDevicesContainerViewModelIncarnator : KnxTileContainerViewModelIncarnator
    {
        /// <summary>
        /// Kept only so SetChannelsTabItemVisible can reach the library region, because the base
        /// constructor is not given the region manager.
        /// </summary>
        private readonly IRegionManager regionManager;

        public BuildingDevicesContainerViewModelIncarnator(
            IBuildingDevicesContainerViewModel viewModel,
            IBuildingZoomViewModel buildingZoomViewModel,
            INavigationRequestPerformer navigationRequestPerformer,
            IRegionManager regionManager,
            IRegionResetter regionResetter,
            IEventAggregator eventAggregator,
            INavigationRequestCreator navigationRequestCreator)
            : base(viewModel, buildingZoomViewModel, navigationRequestPerformer, regionResetter, navigationRequestCreator, eventAggregator)
        {
            this.regionManager = regionManager;
            // This repeats the value from the BuildingDevicesContainerViewModel constructor, and
            // it matches DeviceSideBarRegion below.
            this.ViewModel.DeviceSideBarRegionContainerName = "BuildingDevicesDeviceSideBarRegion";
            this.ViewModel.ChannelSideBarRegionContainerName = "BuildingDevicesChannelSideBarRegion";
        }

        #region Overrides of KnxContainerViewModelIncarnator

        /// <summary>
        /// Gets the region name of the inner region.
        /// </summary>
        protected override string InnerRegionName
        {
            get
            {
                return "BuildingDevicesContentRegion";
            }
        }

        /// <summary>
        /// Gets the name of the hosting container.
        /// </summary>
        protected override string HostingContainerName
        {
            get
            {
                return "BuildingDevicesContainerView";
            }
        }

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            // The tab is made visible before the base class handles the navigation.
            this.SetChannelsTabItemVisible(true);
            base.OnNavigatedTo(navigationContext);
        }

        #region Overrides of KnxContainerViewModelIncarnator

        /// <summary>
        /// Gets the RegionName of the region containing the content header.
        /// </summary>
        protected override string ContentHeaderRegion
        {
             get
            {
                return "BuildingDevicesContentHeaderRegion";
            }
        }

        /// <summary>
        /// Gets the RegionName of the regaion containing the device side bar.
        /// </summary>
        protected override string DeviceSideBarRegion
        {
            get
            {
                return "BuildingDevicesDeviceSideBarRegion";
            }
        }

        #endregion

        private void SetChannelsTabItemVisible(bool visible)
        {
            // The library region must already be registered with the region manager when
            // navigation happens.
            var buildingAndDevicesRegion = this.regionManager.Regions["BuildingDevicesLibraryRegion"];
            // Only the first view counts, and the hard cast needs it to be a KnxLibrary. An empty
            // region yields null, which the check below skips.
            var buildingAndDevicesLibrary = (KnxLibrary)buildingAndDevicesRegion.Views.FirstOrDefault();
            if (buildingAndDevicesLibrary != null)
            {
                // The library's DataContext must be a BuildingAndDevicesItemsViewModel, or this
                // cast throws.
                var viewModel = (BuildingAndDevicesItemsViewModel)buildingAndDevicesLibrary.DataContext;
                viewModel.ChannelsTabItemVisible = visible;
            }
        }

        #endregion
    }
}
