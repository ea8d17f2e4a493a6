/*
 * Extends the base incarnator so that, on navigation to a tile, the model named by the navigation
 * URI is read from the object cache and the building zoom view model is set to that model's level,
 * with an optional selected id taken from the navigation parameters.
 */
using System;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.ViewModelIncarnation;
using Prism.Regions;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.ViewModel
{
    public class TileNavigationViewModelIncarnator<TViewModel, TModel> : ViewModelIncarnator<TViewModel, TModel>
        where TViewModel : class
        where TModel : class, IServiceObject
    {
        private readonly IObjectCacheFacade objectCache;
        private readonly IRegionResetter regionResetter;
        private readonly IBuildingZoomViewModel buildingZoomViewModel;
        private string sideBarRegion;

        public TileNavigationViewModelIncarnator(Func<TModel, TViewModel> createViewModel, IObjectCacheFacade objectCache,
            IRegionResetter regionResetter, IBuildingZoomViewModel buildingZoomViewModel) : base(createViewModel, objectCache)
        {
            this.buildingZoomViewModel = buildingZoomViewModel;
            this.objectCache = objectCache;
            this.regionResetter = regionResetter;
        }

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            // The base handling runs first, before the zoom level is changed.
            base.OnNavigatedTo(navigationContext);

            // The model is located by the Id object carried in the navigation URI.
            var model = this.objectCache.GetModel<TModel>(navigationContext.Uri.GetIdObject());

            // The parameter is cast to string, so a missing "selectedId" passes null on to
            // SetCurrentLevel.
            var selectedId = (string)navigationContext.Parameters["selectedId"];
            buildingZoomViewModel.SetCurrentLevel(model, selectedId);
        }
    }
}
