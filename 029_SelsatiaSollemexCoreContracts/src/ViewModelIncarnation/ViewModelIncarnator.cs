/*
 * Creates a view model for the service object whose id is in the navigation URI. On the first
 * OnNavigatedTo it reads the id, gets the model from the object cache and builds the view model
 * with the factory. A missing model or a null view model throws NavigationException. Later
 * navigations keep the existing view model. IsNavigationTarget accepts only URIs that carry the
 * same id, then defers to the base class.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using Prism.Regions;
using System;

namespace Selsatia.Sollemex.Core.Contracts.ViewModelIncarnation
{
    public class ViewModelIncarnator<TViewModel, TModel> : ViewModelIncarnatorBase<TViewModel>, IViewModelIncarnator<TViewModel, TModel>
        where TViewModel : class
        where TModel : class, IServiceObject
    {

        private readonly Func<TModel, TViewModel> createViewModel;

        /// <summary>
        /// The id is set together with the first view model and is not replaced afterwards.
        /// </summary>
        private IIdObject serviceObjectId;

        public ViewModelIncarnator(Func<TModel, TViewModel> createViewModel, IObjectCacheFacade objectCache)
        {
            this.ObjectCache = objectCache;
            this.createViewModel = createViewModel;
        }

        protected IObjectCacheFacade ObjectCache { get; private set; }

        public override bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // The id is set only in OnNavigatedTo; before that this is no target.
            if (this.serviceObjectId == null || !this.serviceObjectId.Equals(NavigationUriExtensions.GetIdObject(navigationContext.Uri)))
            {
                return false;
            }

            return base.IsNavigationTarget(navigationContext);
        }

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            // The base class runs first, and only then is ViewModel checked for null.
            base.OnNavigatedTo(navigationContext);

            // Once a view model exists, the URI's id is not read again. A URI with another id is
            // already refused by IsNavigationTarget.
            if (this.ViewModel == null)
            {
                this.serviceObjectId = NavigationUriExtensions.GetIdObject(navigationContext.Uri);

                var model = this.ObjectCache.GetModel<TModel>(this.serviceObjectId);
                if (model == null)
                {
                    // Navigation fails when the cache has no model of type TModel for this id.
                    throw new NavigationException();
                }

                this.ViewModel = this.createViewModel(model);
                if (this.ViewModel == null)
                {
                    // A factory that returns null also ends navigation with NavigationException.
                    throw new NavigationException();
                }
            }
        }
    }
}
