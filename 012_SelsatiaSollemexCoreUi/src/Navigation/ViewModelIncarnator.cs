namespace Selsatia.Sollemex.Core.Ui.Navigation
{
    using System;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Navigation;
    using Prism.Regions;

    /// <summary>
    /// ViewModel incarnator which works as caching provider. It creates the view model from the cached model, if not already created.
    /// The cache is expected to be set up and filled with corresponding models.
    /// </summary>
    public class ViewModelIncarnator<TViewModel, TModel> : ViewModelIncarnatorBase<TViewModel>, IViewModelIncarnator<TViewModel, TModel>
        where TViewModel : class
        where TModel : class, IServiceObject
    {
        private readonly Func<TModel, TViewModel> createViewModel;
        /// <summary>
        /// Set only on the first OnNavigatedTo; later calls return early and keep it.
        /// </summary>
        private IIdObject serviceObjectId;

        public ViewModelIncarnator(Func<TModel, TViewModel> createViewModel, IObjectCacheFacade objectCache)
        {
            ObjectCache = objectCache;
            this.createViewModel = createViewModel;
        }

        protected IObjectCacheFacade ObjectCache { get; private set; }

        /// <summary>
        /// Called before the first OnNavigatedTo the id is null and false is returned. Two
        /// different ids never share one instance.
        /// </summary>
        public override bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // need to get object id from uri because model can be missing yet
            if (serviceObjectId == null || !serviceObjectId.Equals(navigationContext.Uri.GetIdObject()))
            {
                return false;
            }

            return base.IsNavigationTarget(navigationContext);
        }

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            base.OnNavigatedTo(navigationContext);

            // The view model is built once; later navigations reuse it even if the cached model
            // has changed.
            if (ViewModel != null)
            {
                return;
            }

            serviceObjectId = navigationContext.Uri.GetIdObject();

            // The cache must already hold the model for this id; a miss, or a factory returning
            // null, aborts navigation.
            var model = ObjectCache.GetModel<TModel>(serviceObjectId);
            if (model == null)
            {
                throw new NavigationException();
            }

            ViewModel = createViewModel(model);
            if (ViewModel == null)
            {
                throw new NavigationException();
            }
        }
    }
}
