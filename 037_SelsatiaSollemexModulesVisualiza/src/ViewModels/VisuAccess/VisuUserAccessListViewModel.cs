/*
 * Shows the building's locations as a tree for editing user access, and keeps two totals: how many
 * functions exist and how many the selected user can reach. The constructor passes the building
 * entry point to the base class, wraps Items in the default WPF collection view, and disposes this
 * instance when a ClosingProjectEvent is published. Setup(IRepository) reloads the entry point and
 * builds the location children. It then observes each location's four counters so that any change
 * recomputes both totals, and finally collapses the visible root locations.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.VisuAccess;
using Selsatia.Sollemex.Modules.Visualization.Contracts.ViewModels.VisuAccess;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Prism.Events;

namespace Selsatia.Sollemex.Modules.Visualization.ViewModels.VisuAccess
{
    public class VisuUserAccessListViewModel : VisuUserAccessLocationViewModelBase, IVisuUserAccessListViewModel
    {
        private readonly IBuildingFactory buildingFactory;

        public VisuUserAccessListViewModel(IRepositoryFactory repositoryFactory,
            Func<Core.Contracts.Buildings.ILocationModel, int, IVisuUserLocationAccessViewModel> createLocationViewModel,
            IBuildingFactory buildingFactory, IEventAggregator eventAggregator)
            : base(repositoryFactory, createLocationViewModel, buildingFactory.GetEntryPoint())
        {
            this.buildingFactory = buildingFactory;
            // GetDefaultView returns the view shared by every binding to Items, so sorting or
            // filtering through ItemsView affects all of them.
            ItemsView = CollectionViewSource.GetDefaultView(Items);
            eventAggregator.GetEvent<ClosingProjectEvent>().Subscribe(args =>
            {
                Dispose();
            });
        }

        public ICollectionView ItemsView { get; }

        public int FunctionsTotal
        {
            get => Get<int>();
            private set => Set(value);
        }

        public int FunctionsAccessible
        {
            get => Get<int>();
            private set => Set(value);
        }

        public override void Dispose()
        {
            base.Dispose();
            Disposer.Dispose(Items);
            Disposer.Dispose(ItemsView);
        }

        public void Initialize()
        {
            Setup();
        }

        protected override void Setup(IRepository repository)
        {
            // The entry point is fetched again on each setup instead of reusing the one passed to
            // the base constructor.
            Model = buildingFactory.GetEntryPoint();
            SetupLocations(repository);
            UpdateCounter();
            CloseExpandedRoot(Items.OfType<IVisuUserLocationAccessViewModel>().ToArray());
        }

        private void SetupLocations(IRepository repository)
        {
            // Locations are built starting at tree level 1, the level that CloseExpandedRoot later
            // collapses; only locations already in Items at this point get counter observers.
            SetupLocations(repository, Model, 1);
            foreach (IVisuUserLocationAccessViewModel locationViewModel in Items.OfType<IVisuUserLocationAccessViewModel>())
            {
                PropertyObserverFactory.CreateStatic(locationViewModel, () => locationViewModel.FunctionsTotal, _ => UpdateCounter()).Register(this);
                PropertyObserverFactory.CreateStatic(locationViewModel, () => locationViewModel.FunctionsAccessible, _ =>  UpdateCounter()).Register(this);
                PropertyObserverFactory.CreateStatic(locationViewModel, () => locationViewModel.RelatedFunctionsTotal, _ =>  UpdateCounter()).Register(this);
                PropertyObserverFactory.CreateStatic(locationViewModel, () => locationViewModel.RelatedFunctionsAccessible, _ => UpdateCounter()).Register(this);
            }
        }

        private void UpdateCounter()
        {
            var totalCount = 0;
            var accessibleCount = 0;
            foreach (IVisuUserLocationAccessViewModel locationViewModel in Items.OfType<IVisuUserLocationAccessViewModel>())
            {
                // Each location adds its own and its related functions; for example, locations
                // with 3+2 and 4+0 total functions give FunctionsTotal 9.
                totalCount += locationViewModel.FunctionsTotal + locationViewModel.RelatedFunctionsTotal;
                accessibleCount += locationViewModel.FunctionsAccessible + locationViewModel.RelatedFunctionsAccessible;
            }

            FunctionsTotal = totalCount;
            FunctionsAccessible = accessibleCount;
        }

        private void CloseExpandedRoot(params IVisuUserLocationAccessViewModel[] locations)
        {
            // Only visible level-1 nodes are collapsed; deeper levels keep their expander state.
            locations.Where(location => location.TreeLevel == 1 && location.IsVisible).ForEach(location => location.IsTreeItemExpanderExpanded = false);
        }
    }
}
