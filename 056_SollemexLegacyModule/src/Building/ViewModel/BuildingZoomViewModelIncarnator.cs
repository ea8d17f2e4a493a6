/*
 * Ties a building zoom view to Prism navigation and to entity deletion. On arrival it looks up the
 * service object for the URI's id in the object cache, keeps it as the view's context, and passes
 * it with the optional "selectedId" parameter to the zoom view model. The shared tree selection is
 * cleared on leaving, or on arrival when no id is selected. A pre-delete subscription removes the
 * view from its region when the entity being deleted is the stored context object.
 */
using System;
using Selsatia.Sollemex.Core.Extensions;
using Selsatia.Sollemex.Core.Navigation;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Cache;
using Sollemex.LegacyModule.Contracts.Building;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;

namespace Sollemex.LegacyModule.Building.ViewModel
{
    public class BuildingZoomViewModelIncarnator : ContextFreeViewModelIncarnator<IBuildingZoomViewModel>
    {
        private readonly ISelectedTreeItemViewModelCollectionProvider selectedItemsProvider;
        private readonly IObjectCacheFacade objectCache;
        private readonly IBuildingZoomViewModel buildingZoomViewModel;
        private readonly IRegionResetter regionResetter;
        /// <summary>
        /// Null until the first OnNavigatedTo and replaced on each later one; HandleDeleteEvent
        /// compares incoming deletions against it.
        /// </summary>
        private IServiceObject serviceObjectContext;

        public BuildingZoomViewModelIncarnator(
            IBuildingZoomViewModel viewModel,
            IObjectCacheFacade objectCache,
            ISelectedTreeItemViewModelCollectionProvider selectedItemsProvider,
            IBuildingZoomViewModel buildingZoomViewModel,
            IRegionResetter regionResetter,
            IEventAggregator eventAggregator)
            : base(viewModel)
        {
            this.regionResetter = regionResetter;
            this.buildingZoomViewModel = buildingZoomViewModel;
            this.objectCache = objectCache;
            this.selectedItemsProvider = selectedItemsProvider;
            // Subscribed once per instance, so this handler sees deletions of every entity and
            // must filter them itself.
            eventAggregator.GetEvent<PreDeleteEntityEvent>().Subscribe(HandleDeleteEvent);
        }

        public override void OnNavigatedFrom(NavigationContext navigationContext)
        {
            selectedItemsProvider.SelectedItems.Clear();
        }

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            StoreServiceObjectContext(navigationContext);

            IIdObject id = navigationContext.Uri.GetIdObject();
            IServiceObject serviceObject = objectCache.GetModel(id);
            // The level is set before the selection check so the view model receives the id even
            // when it is null or empty.
            var selectedId = navigationContext.Parameters["selectedId"];
            buildingZoomViewModel.SetCurrentLevel(serviceObject, selectedId);
            
            // With no selected id, any selection left from an earlier visit is dropped; with one,
            // the existing selection is kept.
            if (string.IsNullOrEmpty(selectedId))
            {
                selectedItemsProvider.SelectedItems.Clear();
            }
        }

        private void StoreServiceObjectContext(NavigationContext navigationContext)
        {
            IIdObject id = navigationContext.Uri.GetIdObject();
            serviceObjectContext = objectCache.GetModel(id);
        }

        void RemoveThisViewFromRegion(PreDeleteEntityEventArgs preDeleteEntityEventArgs)
        {
            regionResetter.ClearViewByModel(buildingZoomViewModel.ContainingRegionName, preDeleteEntityEventArgs.ServiceObject);
        }

        void HandleDeleteEvent(PreDeleteEntityEventArgs preDeleteEntityEventArgs)
        {
            // Uses == on interface references, so this matches only when the event carries the
            // same instance the cache returned during navigation.
            if (preDeleteEntityEventArgs.ServiceObject == serviceObjectContext)
            {
                RemoveThisViewFromRegion(preDeleteEntityEventArgs);
            }
        }

    }
}
