/*
 * Drives a component's navigation in Prism regions. On arrival it reads optional region names from
 * the navigation parameters, falling back to fixed defaults. It looks up the component by the Id
 * in the URI, clears the tree selection, hands the model to the shared view model, and injects a
 * header view into the header region. On leaving it clears the selection and that header region. A
 * PreDeleteEntityEvent subscription removes the sidebar view when the object about to be deleted
 * is the one being shown.
 */
using System.Linq;
using Selsatia.Sollemex.Core.Extensions;
using Selsatia.Sollemex.Core.Interfaces;
using Selsatia.Sollemex.Core.Ui.Navigation;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Cache;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces;
using Selsatia.Sollemex.Modules.SelsatiaDevice.View;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Selsatia.Sollemex.Core.Ui.ViewModel.Navigation;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.ViewModel
{
    public class ComponentNavigationViewModelIncarnator : ContextFreeViewModelIncarnator<IComponentNavigationViewModel>
    {
        /// <summary>
        /// Region names used when navigation parameters do not override them; the two constants
        /// below are the parameter keys that do.
        /// </summary>
        private const string ContentHeaderRegion = "KnxContentHeaderRegion";
        private const string SideBarRegion = "KnxDeviceSideBarRegion";

        private const string ContentHeaderRegionKey = "HeaderContentRegion";
        private const string SideBarRegionKey = "SideBarContentRegion";

        private readonly ISelectedTreeItemViewModelCollectionProvider selectedItemsProvider;
        private readonly IObjectCacheFacade objectCache;
        private readonly IRegionResetter regionResetter;
        private readonly IGenericFactory genericFactory;
        private readonly IViewInjector viewinjector;
        /// <summary>
        /// Kept only so HandleDeleteEvent can tell whether a deletion concerns the component
        /// currently displayed.
        /// </summary>
        private IServiceObject serviceObjectContext;

        private string contentHeaderRegion;

        public ComponentNavigationViewModelIncarnator(IComponentNavigationViewModel previewViewModel, IObjectCacheFacade objectCache,
            ISelectedTreeItemViewModelCollectionProvider selectedItemsProvider, IRegionResetter regionResetter, IEventAggregator eventAggregator
            , IGenericFactory genericFactory, IViewInjector viewinjector)
            : base(previewViewModel)
        {
            this.regionResetter = regionResetter;
            this.objectCache = objectCache;
            this.selectedItemsProvider = selectedItemsProvider;
            this.genericFactory = genericFactory;
            this.viewinjector = viewinjector;
            eventAggregator.GetEvent<PreDeleteEntityEvent>().Subscribe(HandleDeleteEvent);
        }

        public override void OnNavigatedFrom(NavigationContext navigationContext)
        {
            selectedItemsProvider.SelectedItems.Clear();
            // contentHeaderRegion is null if this runs before any OnNavigatedTo.
            this.regionResetter.ClearViews(contentHeaderRegion);
        }

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Must happen before SetCurrentModel, because the view model navigates its sidebar to
            // this region immediately.
            ViewModel.SideBarRegionContainerName = GetRegionName(SideBarRegionKey, navigationContext, SideBarRegion);
            contentHeaderRegion = GetRegionName(ContentHeaderRegionKey, navigationContext, ContentHeaderRegion);
            
            var serviceObjectId = navigationContext.Uri.GetIdObject();
            // StoreServiceObjectContext repeats this cache lookup with the same Id to fill
            // serviceObjectContext.
            var model = objectCache.GetModel(serviceObjectId);

            StoreServiceObjectContext(navigationContext);
            selectedItemsProvider.SelectedItems.Clear();
            ViewModel.SetCurrentModel(model);
            SetContentHeader();
        }

        private string GetRegionName(string regionName, NavigationContext navigationContext, string defaultValue)
        {
            // A missing key yields a default pair whose Value is null, so it falls back like an
            // empty value; for example SideBarContentRegion=Left returns "Left", while an absent
            // or empty entry returns defaultValue.
            var regionKey = navigationContext.Parameters.FirstOrDefault(m => m.Key == regionName);

            if (string.IsNullOrEmpty(regionKey.Value))
            {
                return defaultValue;
            }
            return regionKey.Value;
        }


        private void SetContentHeader()
        {
            // The header view receives this incarnator and the factory; it lands in the header
            // region resolved for this navigation, which OnNavigatedFrom later clears.
            var componentHeaderConf = new ComponentNavigationHeaderView(this,genericFactory);
            viewinjector.InsertIntoRegion(componentHeaderConf, contentHeaderRegion);
        }


        private void StoreServiceObjectContext(NavigationContext navigationContext)
        {

            var serviceObjectId = navigationContext.Uri.GetIdObject();
            serviceObjectContext = objectCache.GetModel(serviceObjectId);
        }

        private void RemoveThisViewFromRegion(PreDeleteEntityEventArgs preDeleteEntityEventArgs)
        {
            // Removes the view from whichever sidebar region the view model was last given, not
            // necessarily the default one.
            regionResetter.ClearViewByModel(ViewModel.SideBarRegionContainerName, preDeleteEntityEventArgs.ServiceObject);
        }

        private void HandleDeleteEvent(PreDeleteEntityEventArgs preDeleteEntityEventArgs)
        {
            // == on interface-typed references compares identity, so a different instance with the
            // same Id does not trigger removal.
            if (preDeleteEntityEventArgs.ServiceObject == serviceObjectContext)
            {
                RemoveThisViewFromRegion(preDeleteEntityEventArgs);
            }
        }


    }
}
