/*
 * Keeps a one-shot snapshot of the building zoom view's current level and the id of the last
 * selected tree item. Set stores a new snapshot in a static field that every instance shares. Get
 * returns that snapshot and clears the field, so a second Get returns null until Set runs again.
 * Closing a project also clears the field.
 */
namespace Selsatia.Sollemex.Core.Ui.Buildings
{
    using Selsatia.Sollemex.Core.Contracts.Buildings;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Universal.Infrastructure;

    using global::Prism.Events;

    internal class BuildingZoomStateProvider : IBuildingZoomStateProvider
    {
        /// <summary>
        /// Static, so a snapshot stored through one provider instance is returned and consumed by
        /// any other instance.
        /// </summary>
        private static IBuildingZoomState buildingZoomState;

        private readonly IBuildingZoomViewCurrentLevelProvider currentLevelProvider;

        private readonly ISelectedTreeItemViewModelCollectionProvider selectionProvider;

        public BuildingZoomStateProvider(
            IBuildingZoomViewCurrentLevelProvider currentLevelProvider,
            ISelectedTreeItemViewModelCollectionProvider selectionProvider,
            IEventAggregator eventAggregator)
        {
            this.currentLevelProvider = currentLevelProvider;
            this.selectionProvider = selectionProvider;
            // With a null aggregator or a null event there is no subscription, and only Get clears
            // the snapshot.
            eventAggregator?.GetEvent<ClosedProjectEvent>()?.Subscribe(this.OnCloseProject);
        }

        /// <inheritdoc />
        public void Set()
        {
            // Replaces any earlier snapshot that was never read; if GetLast yields null, the
            // snapshot's Selected is null.
            buildingZoomState = new BuildingZoomState(this.currentLevelProvider.CurrentLevel, this.selectionProvider.GetLast());
        }

        /// <inheritdoc />
        public IBuildingZoomState Get()
        {
            return GetAndCleanState();
        }

        /// <summary>
        /// Reads before clearing, so the caller gets the stored value while the shared field is
        /// reset for the next Set.
        /// </summary>
        private static IBuildingZoomState GetAndCleanState()
        {
            var result = buildingZoomState;
            buildingZoomState = null;
            return result;
        }

        private void OnCloseProject(SelsatiaEventArgs obj)
        {
            buildingZoomState = null;
        }

        private class BuildingZoomState : IBuildingZoomState
        {
            public BuildingZoomState(IServiceObject currentLevel, IViewModel selectedItem)
            {
                this.Level = currentLevel;
                this.Selected = selectedItem?.Id;
            }

            /// <inheritdoc />
            public IIdObject Selected { get; set; }

            /// <inheritdoc />
            public IServiceObject Level { get; set; }
        }

    }
}
