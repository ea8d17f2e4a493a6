/*
 * Base class for view models that show a building zoom view inside an inner region of their own
 * view. When navigated to, unless the URI mentions DeviceNavigationView, it assigns the subclass's
 * inner region names to the shared building zoom view model and requests navigation of
 * BuildingZoomView into that region at the current level's id, before running the base handling.
 * The zoom view model is reset at construction and again whenever the base accepts this instance
 * as a navigation target.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Ui.Buildings;
using Prism.Regions;

namespace Selsatia.Sollemex.Core.Ui.Common
{
    /// <summary>
    /// ViewModel for a Device with associated BuildingZoomView visible in content of parent view model
    /// </summary>
    public abstract class NestedViewViewModelIncarnator<T> : ContextFreeViewModelIncarnator<T> where T : class
    {
        private const string DeviceNavigationView = "DeviceNavigationView";
        private readonly IBuildingZoomViewModel buildingZoomViewModel;
        private readonly INavigationRequestPerformer navigationRequestPerformer;

        protected NestedViewViewModelIncarnator(T viewModel, IBuildingZoomViewModel buildingZoomViewModel, INavigationRequestPerformer navigationRequestPerformer) : base(viewModel)
        {
            this.navigationRequestPerformer = navigationRequestPerformer;
            this.buildingZoomViewModel = buildingZoomViewModel;
            this.buildingZoomViewModel.Reset();
        }

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            // A plain substring test on the whole URI string, so the text appearing anywhere in
            // it, including the query, skips the nested navigation.
            if (!navigationContext.Uri.ToString().Contains(DeviceNavigationView))
            {
                // The region names are assigned before the navigation request so the zoom view
                // model already knows where it is being hosted.
                buildingZoomViewModel.ContainingRegionName = this.InnerRegionName;
                buildingZoomViewModel.ContainingHeaderRegionName = this.InnerHeaderRegionName;
                navigationRequestPerformer?.PerformNavigation(
                    nameof(BuildingZoomView),
                    this.InnerRegionName,
                    buildingZoomViewModel?.CurrentLevel?.Id,
                    true);
            }

            // Base handling runs after the nested navigation request, whether or not that request
            // was made.
            base.OnNavigatedTo(navigationContext);
        }

        public override bool IsNavigationTarget(NavigationContext navigationContext)
        {
            if (base.IsNavigationTarget(navigationContext))
            {
                // Resetting only when this instance is reused keeps a rejected navigation from
                // clearing the zoom state.
                buildingZoomViewModel.Reset();
                return true;
            }

            return false;
        }

        protected abstract string HostingContainerName { get; }
        protected abstract string InnerRegionName { get; }
        protected abstract string InnerHeaderRegionName { get; }
    }
}
