/*
 * Base incarnator for a view that hosts the building zoom view in an inner region alongside a
 * tips-and-tricks region; the concrete class only supplies the three names. The shared zoom view
 * model is reset on construction and each time an existing view is reused as a navigation target.
 * Every navigation to the view fills the tips region and, unless the URI contains the device
 * navigation view name, also navigates the zoom view into the inner region.
 */
namespace Sollemex.LegacyModule.Building.ViewModel
{
    using IdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IdObject;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Ui.Interfaces.Buildings;
    using Selsatia.Sollemex.Core.Contracts.Navigation;


    public abstract class NestedViewViewModelIncarnator<T> : ContextFreeViewModelIncarnator<T> where T : class
    {
        /// <summary>
        /// Substring searched in the incoming navigation URI; a match skips navigating the zoom
        /// view into the inner region.
        /// </summary>
        private const string DeviceNavigationView = "DeviceNavigationView";

        private readonly IBuildingZoomViewModel buildingZoomViewModel;
        private readonly INavigationRequestPerformer navigationRequestPerformer;

        protected abstract string HostingContainerName { get; }

        protected abstract string TipsAndTricksRegionName { get; }

        protected abstract string InnerRegionName { get; }

        public NestedViewViewModelIncarnator(T viewModel, IBuildingZoomViewModel buildingZoomViewModel, INavigationRequestPerformer navigationRequestPerformer)
            : base(viewModel)
        {
            this.navigationRequestPerformer = navigationRequestPerformer;
            this.buildingZoomViewModel = buildingZoomViewModel;
            // InnerRegionName is an abstract property read here, before any derived constructor
            // body runs; the override in this file returns a constant, so it is available.
            this.buildingZoomViewModel.ContainingRegionName = InnerRegionName;
            this.buildingZoomViewModel.Reset();
        }

        public override void OnNavigatedTo(Prism.Regions.NavigationContext navigationContext)
        {
            if (!navigationContext.Uri.ToString().Contains(DeviceNavigationView))
            {
                this.buildingZoomViewModel.ContainingRegionName = InnerRegionName;
                // The region name is reassigned before navigating, and the zoom view is navigated
                // with the id of its current level.
                this.navigationRequestPerformer.PerformNavigation(RegionView.BuildingZoom, InnerRegionName, buildingZoomViewModel.CurrentLevel.Id, true);
            }

            // Runs on every navigation, passing the hosting container name wrapped in an IdObject.
            this.navigationRequestPerformer.PerformNavigation(RegionView.TipsAndTricks, TipsAndTricksRegionName, new IdObject(HostingContainerName.ToString()), true);

            base.OnNavigatedTo(navigationContext);
        }

        public override bool IsNavigationTarget(Prism.Regions.NavigationContext navigationContext)
        {
            if (base.IsNavigationTarget(navigationContext))
            {
                // The zoom view model is reset only when base accepts the existing view; a refused
                // target leaves it untouched.
                this.buildingZoomViewModel.Reset();
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Supplies the container, tips region and inner region names as fixed strings.
    /// </summary>
    public class BuildingTileContainerViewModelIncarnator : NestedViewViewModelIncarnator<IBuildingTileContainerViewModel>
    {
        public BuildingTileContainerViewModelIncarnator(IBuildingTileContainerViewModel viewModel, IBuildingZoomViewModel buildingZoomViewModel, INavigationRequestPerformer navigationRequestPerformer)
            : base(viewModel, buildingZoomViewModel, navigationRequestPerformer)
        {
        }

        protected override string HostingContainerName
        {
            get { return "BuildingTileContainer"; }
        }

        protected override string TipsAndTricksRegionName
        {
            get { return "TipsAndTricksRegion"; }
        }

        protected override string InnerRegionName
        {
            get { return "BuildingZoomView"; }
        }
    }
}
