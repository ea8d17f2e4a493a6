/*
 * Restores the building zoom view for the assistant. ZoomIn prefers the zoom state currently held
 * by the zoom state provider. If that state is null, ZoomIn falls back to the position saved in
 * the assistant state, and to the root level when no saved level resolves. When the live state's
 * level is not a cached location and an item is selected, the view zooms to that item's location
 * instead. Zoom calls pass pushNavigation false while AssistantNavigationState reports
 * initializing, and true otherwise.
 */
namespace Selsatia.Sollemex.Modules.SyriTro.Assistant
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Assistant;
    using Selsatia.Sollemex.Core.Contracts.Buildings;

    /// <summary>
    /// Zooms in assistant's saved level.
    /// </summary>
    /// <seealso cref="Selsatia.Sollemex.Modules.SyriTro.Assistant.IAssistantZoomLevel" />
    internal class AssistantZoomLevel : IAssistantZoomLevel
    {
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IAssistantStateModelProvider assistantStateModelProvider;
        private readonly IAssistantNavigationState navigationState;
        private readonly IBuildingZoomViewModel buildingZoomViewModel;
        private readonly IBuildingZoomStateProvider buildingZoomProvider;
        private readonly ILocationService locationService;

        public AssistantZoomLevel(IAssistantStateModelProvider assistantStateModelProvider, IAssistantNavigationState navigationState, IRepositoryFactory repositoryFactory, IBuildingZoomViewModel buildingZoomViewModel, IBuildingZoomStateProvider buildingZoomProvider, ILocationService locationService)
        {
            this.assistantStateModelProvider = assistantStateModelProvider;
            this.navigationState = navigationState;
            this.repositoryFactory = repositoryFactory;
            this.buildingZoomViewModel = buildingZoomViewModel;
            this.buildingZoomProvider = buildingZoomProvider;
            this.locationService = locationService;
        }

        /// <summary>
        /// Zooms in the building view.  
        /// </summary>
        /// <remarks>Zooms the building-tree of the assistant to the last saved level and selects the last selected item.</remarks>
        public void ZoomIn()
        {
            var state = this.buildingZoomProvider.Get();
            if (state != null)
            {
                this.NavigateToCurrentBuildingZoomLevel(state);
            }
            else
            {
                this.NavigateToPersistedLocation();
            }
        }

        public void NavigateToPersistedLocation()
        {
            // If the provider returns null, the null-conditionals below fall back to the root
            // level and to no selection.
            IAssistantState assistantState = this.assistantStateModelProvider.GetAssistantStateProperties();
            // Example: the saved level id is no longer in the repository cache. GetIdObject yields
            // null, so the root id is used.
            IIdObject level = this.GetPersistedOrTakeDefault(assistantState);
            IIdObject selectedItem = this.GetIdObject(assistantState?.SelectedItemId);
            this.NavigateTo(level, selectedItem);
        }

        private static bool CurrentLevelIsNonLocation(IBuildingZoomState state, IRepository repo)
        {
            // True only when a repository exists and no location model is cached under the level's
            // id. A null level or id is passed to the lookup as null.
            return repo != null && repo.GetCachedModelById<ILocationModel>(state.Level?.Id?.Id) == null;
        }

        private void NavigateToCurrentBuildingZoomLevel(IBuildingZoomState state)
        {
            // state.Level is dereferenced without a check, so a live state must carry a level.
            var parent = state.Level.Id;
            parent = this.GetParentIfCurrentLevelIsLeaf(state, parent);
            this.NavigateTo(parent, state.Selected);
        }

        private IIdObject GetParentIfCurrentLevelIsLeaf(IBuildingZoomState state, IIdObject parentLocationOrCurrentLevel)
        {
            var selectedItemId = state.Selected;
            // Without a selection the level is kept even if it is not a location, because there is
            // no item to derive a location from.
            if (selectedItemId != null)
            {
                using (var repo = this.repositoryFactory.CreateRepository())
                {
                    if (CurrentLevelIsNonLocation(state, repo))
                    {
                        // Replaces the level with the location id that the location service
                        // returns for the selected item.
                        parentLocationOrCurrentLevel = this.locationService.GetLocationId(selectedItemId);
                    }
                }
            }

            return parentLocationOrCurrentLevel;
        }

        private void NavigateTo(IIdObject currentLevelId, IIdObject selectedItemId)
        {
            // Taken from the shared static flag, so zooming while some AssistantNavigationState
            // scope is active passes false.
            var pushNavigation = !this.navigationState.Initializing;
            if (selectedItemId != null)
            {
                this.buildingZoomViewModel.ZoomInWithSelectedItem(currentLevelId, selectedItemId, pushNavigation);
            }
            else
            {
                this.buildingZoomViewModel.ZoomInWithOutSelectedItem(currentLevelId, pushNavigation);
            }
        }

        private IIdObject GetPersistedOrTakeDefault(IAssistantState assistantStateProperties)
        {
            // ?? falls back to the root when the saved level id is null or no longer resolves to a
            // cached model.
            return this.GetIdObject(assistantStateProperties?.CurrentLevelId) ?? this.buildingZoomViewModel.GetRootId();
        }

        /// <summary>
        /// Turns a stored string id back into the cached model's id object. A null id gives null,
        /// and an id missing from the cache also gives null.
        /// </summary>
        private IIdObject GetIdObject(string selectedItemId)
        {
            if (selectedItemId == null)
            {
                return null;
            }

            // A short-lived repository is opened for each lookup and disposed right after it.
            using (var repo = this.repositoryFactory.CreateRepository())
            {
                return repo.GetCachedModelById<IServiceObject>(selectedItemId)?.Id;
            }
        }
    }
}
