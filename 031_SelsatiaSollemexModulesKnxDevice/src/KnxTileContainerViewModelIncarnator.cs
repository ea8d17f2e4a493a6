/*
 * Builds the KNX container view model for navigation and names the hosting, inner content, header
 * and sidebar regions that the base incarnator uses. Navigating to it configures the view from the
 * "context" parameter. When hosted in MiddleRegion it also registers the building zoom sidebar and
 * expands the library if the project has no physical devices. Leaving MiddleRegion, or a closing
 * project, unregisters the sidebar, and every navigation away records the building zoom state.
 */
using System;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Ui.Common;
using Selsatia.Sollemex.Modules.KnxDevices.Interfaces;
using Prism.Events;
using Prism.Regions;

namespace Selsatia.Sollemex.Modules.KnxDevices
{
    public class KnxTileContainerViewModelIncarnator : NestedViewViewModelIncarnator<IKnxContainerViewModel>, IKnxTileContainerViewModelIncarnator
    {
        private readonly IBuildingAndDevicesViewConfiguration viewConfiguration;
        private readonly IKnxContainerViewModel knxContainerViewModel;
        private readonly IDevicesCollectionProvider devicesCollectionProvider;
        /// <summary>
        /// Lazy defers resolving the subscription and the zoom state provider until navigation
        /// first uses them.
        /// </summary>
        private readonly Lazy<IBuildingZoomViewNavigationEventSubscription> navigationEventSubscription;
        private readonly Lazy<IBuildingZoomStateProvider> buildingZoomStateProvider;


        public KnxTileContainerViewModelIncarnator(IKnxContainerViewModel containerViewModel, IBuildingZoomViewModel buildingZoomViewModel, INavigationRequestPerformer navigationRequestPerformer,
            IEventAggregator eventAggregator, IBuildingAndDevicesViewConfiguration viewConfiguration, IDevicesCollectionProvider devicesCollectionProvider,
            Lazy<IBuildingZoomViewNavigationEventSubscription> navigationEventSubscription, Lazy<IBuildingZoomStateProvider> buildingZoomStateProvider)
            : base(containerViewModel, buildingZoomViewModel, navigationRequestPerformer)
        {
            // Matches DeviceSideBarRegion and the default region in ViewController.
            ViewModel.KnxContainerSideBarRegionName = "KnxContainerSideBarRegion";
            this.viewConfiguration = viewConfiguration;
            knxContainerViewModel = containerViewModel;
            // The null-conditional calls skip the project-closing subscription when the aggregator
            // or the event is missing.
            eventAggregator?.GetEvent<ClosingProjectEvent>()?.Subscribe(ProjectClosed);
            this.devicesCollectionProvider = devicesCollectionProvider;
            this.navigationEventSubscription = navigationEventSubscription;
            this.buildingZoomStateProvider = buildingZoomStateProvider;
        }

        public string HelpChapter => @"main/Devices/DevicemanagerGeneral.htm#DeviceManagerMain";

        /// <summary>
        /// Gets the name of the region that contains the KNX container. Use this to access the container in <see cref="RegionManagerWrapper"/>.
        /// </summary>
        protected override string HostingContainerName => "KnxContainer";

        /// <summary>
        /// Gets the name where the inner views should be injected.
        /// </summary>
        protected override string InnerRegionName => "KnxContentRegion";
        /// <summary>
        /// KnxDevicesModule registers AssistantDetailsHeaderView into this region.
        /// </summary>
        protected override string InnerHeaderRegionName => "KnxContentHeaderRegion";

        protected virtual string DeviceSideBarRegion => "KnxContainerSideBarRegion";



        public override void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // The null-conditionals let a context with no service or region skip the unsubscribe
            // and go straight to the base call.
            if (navigationContext.NavigationService?.Region?.Name == "MiddleRegion")
            {
                navigationEventSubscription?.Value?.Unsubscribe();
            }
            base.OnNavigatedFrom(navigationContext);
            // Runs after the base call, whichever region is being left.
            buildingZoomStateProvider?.Value.Set();

        }

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Throws InvalidCastException if the "context" parameter is present but not a string.
            viewConfiguration.Configure((string)navigationContext.Parameters["context"]);
            // Unlike OnNavigatedFrom, this needs both NavigationService and Region to be set.
            if (navigationContext.NavigationService.Region.Name == "MiddleRegion")
            {
                navigationEventSubscription?.Value?.Subscribe();
                OpenLibraryIfBuildingStructureEmpty();
            }
            base.OnNavigatedTo(navigationContext);
        }

        private void OpenLibraryIfBuildingStructureEmpty()
        {
            // Comparing with false skips the step when the provider or its result is null. Only an
            // empty device list expands the library and shows the devices hint.
            if (devicesCollectionProvider?.GetAllPhysicalDevices()?.Any() == false)
            {
                knxContainerViewModel.IsLibraryExpanded = true;
                knxContainerViewModel.SetDevicesHint();
            }
        }

        private void ProjectClosed(ClosingProjectEventArgs e)
        {
            // Reads Value with no null checks. This needs a non-null Lazy and resolves the
            // subscription even if the container was never shown.
            navigationEventSubscription.Value.Unsubscribe();
        }
    }
}
