namespace Selsatia.Sollemex.Core.Ui.Buildings
{
    using Sollemex.Core.Contracts;
    using Sollemex.Core.Contracts.Navigation;
    using Sollemex.ConfigurationServiceClient.Contracts;
    using Sollemex.Universal.Extensions;
    using Prism.Events;
    using Prism.Regions;
    using Selsatia.Sollemex.Universal.Infrastructure;

    /// <summary>
    /// Incarnator that registers type IBuildingZoomView to view implementation BuildingZoomView. This kind of incarnator is designed to
    /// be used in Navigation scenarios.
    /// </summary>
    public class BuildingZoomViewModelIncarnator : ContextFreeViewModelIncarnator<IBuildingZoomViewModel>
    {
        /// <summary>
        /// Selection is shared with other views, so it is cleared whenever this view is left or
        /// opened without a selected id.
        /// </summary>
        private readonly ISelectedTreeItemViewModelCollectionProvider selectedItemsProvider;
        private readonly IObjectCacheFacade objectCache;
        private readonly IBuildingZoomViewModel buildingZoomViewModel;
        private readonly IRegionResetter regionResetter;
        private readonly INavigationRequestPerformer navigationRequestPerformer;
        /// <summary>
        /// Set on every navigation; compared by reference against objects about to be deleted so
        /// the view can leave its region first.
        /// </summary>
        private IServiceObject serviceObjectContext;

        /// <summary>
        /// Initializes a new instance of the <see cref="BuildingZoomViewModelIncarnator" /> class.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        /// <param name="objectCache">The object cache.</param>
        /// <param name="selectedItemsProvider">The selected items provider.</param>
        /// <param name="buildingZoomViewModel">The building zoom view model.</param>
        /// <param name="regionResetter">The region resetter.</param>
        /// <param name="eventAggregator">The event aggregator.</param>
        /// <param name="navigationRequestPerformer">The navigation request performer.</param>
        public BuildingZoomViewModelIncarnator(IBuildingZoomViewModel viewModel, IObjectCacheFacade objectCache,
            ISelectedTreeItemViewModelCollectionProvider selectedItemsProvider, IBuildingZoomViewModel buildingZoomViewModel,
            IRegionResetter regionResetter, IEventAggregator eventAggregator, INavigationRequestPerformer navigationRequestPerformer) : base(viewModel)
        {
            this.regionResetter = regionResetter;
            this.navigationRequestPerformer = navigationRequestPerformer;
            this.buildingZoomViewModel = buildingZoomViewModel;
            this.objectCache = objectCache;
            this.selectedItemsProvider = selectedItemsProvider;
            // Subscribed once per incarnator instance and never unsubscribed here, so the handler
            // lives as long as the aggregator keeps the reference.
            eventAggregator.GetEvent<PreDeleteEntityEvent>().Subscribe(this.HandleDeleteEvent);
        }

        /// <summary>
        /// Called when the implementer is no longer the active navigation target.
        /// </summary>
        /// <param name="navigationContext">The navigation context.</param>
        /// <remarks>
        /// Use this method to reset additional state or state that should not be persistant.
        /// </remarks>
        public override void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Leaving the zoom view always drops the selection, so the next view starts with
            // nothing selected.
            this.selectedItemsProvider.SelectedItems.Clear();
        }

        /// <summary>
        /// Called when the implementer has been navigated to.
        /// </summary>
        /// <param name="navigationContext">The navigation context.</param>
        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            base.OnNavigatedTo(navigationContext);
            // Stored before the null check below, so a missing model still overwrites the previous
            // context with null and stops matching deletes.
            this.StoreServiceObjectContext(navigationContext);
            var locationId = navigationContext.Uri.GetIdObject();
            var locationViewModel = this.objectCache.GetModel(locationId);

            if (locationViewModel == null)
            {
                return;
            }

            // The cast returns null when "selectedId" is absent; that null is passed on and then
            // leads to the selection being cleared.
            var currentSelectedId = (string)navigationContext.Parameters["selectedId"];

            this.buildingZoomViewModel.SetCurrentLevel(locationViewModel, currentSelectedId);

            // sidebar contains 'floor' content; because of zoom updates current view model after event from map is received
            (this.buildingZoomViewModel.CurrentLevelViewModel as ISidebarAware)?.ShowLeafContent(true);

            // Only an empty or missing id clears the selection; a given id leaves it for the level
            // view model to apply.
            if (string.IsNullOrEmpty(currentSelectedId))
            {
                this.selectedItemsProvider.SelectedItems.Clear();
            }
        }

        private void StoreServiceObjectContext(NavigationContext navigationContext)
        {
            var id = navigationContext.Uri.GetIdObject();
            this.serviceObjectContext = this.objectCache.GetModel(id);
        }

        private void RemoveThisViewFromRegion(PreDeleteEntityEventArgs preDeleteEntityEventArgs)
        {
            this.regionResetter.ClearViewByModel(this.buildingZoomViewModel.ContainingRegionName, preDeleteEntityEventArgs.ServiceObject);
        }

        private void HandleDeleteEvent(PreDeleteEntityEventArgs preDeleteEntityEventArgs)
        {
            // Reference equality: only the exact cached instance shown here triggers removal, not
            // an equal copy.
            if (preDeleteEntityEventArgs.ServiceObject == this.serviceObjectContext)
            {
                this.RemoveThisViewFromRegion(preDeleteEntityEventArgs);
            }
        }
    }
}
