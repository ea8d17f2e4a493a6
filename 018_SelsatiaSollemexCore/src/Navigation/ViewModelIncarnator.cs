/*
 * Navigation target that creates its view model from a cached service object named by the
 * navigation URI. On OnNavigatedTo it records the id from the URI, fetches the model of type
 * TModel from the object cache and passes it to the creation delegate. IsNavigationTarget then
 * adds an id check on top of the base URI and view-name check, so each object id keeps its own
 * instance.
 */
using System;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using Selsatia.Sollemex.ConfigurationServiceClient.Exceptions;
using Selsatia.Sollemex.Core.Exceptions;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Cache;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Core.Navigation
{
    public class ViewModelIncarnator<TViewModel, TModel> : ViewModelIncarnatorBase<TViewModel>, IViewModelIncarnator<TViewModel, TModel>
        where TViewModel : class
        where TModel : class, IServiceObject
    {
        private readonly Func<TModel, TViewModel> createViewModel;
        /// <summary>
        /// Null until the first OnNavigatedTo; compared with each incoming URI's id object.
        /// </summary>
        private IIdObject serviceObjectId;

        public ViewModelIncarnator(Func<TModel, TViewModel> createViewModel, IObjectCacheFacade objectCache)
        {
            ObjectCache = objectCache;
            this.createViewModel = createViewModel;
        }

        protected IObjectCacheFacade ObjectCache { get; private set; }

        #region INavigationAware Members

        public override bool IsNavigationTarget(Prism.Regions.NavigationContext navigationContext)
        {
            // serviceObjectId is set only in OnNavigatedTo; before that this is no target.
            // Instances are reused only for the same object id.
            if (serviceObjectId == null || !serviceObjectId.Equals(navigationContext.Uri.GetIdObject()))
            {
                return false;
            }

            return base.IsNavigationTarget(navigationContext);
        }

        /// <summary>
        /// The base call runs first so the URI and view name are stored even if loading the model
        /// later throws.
        /// </summary>
        public override void OnNavigatedTo(Prism.Regions.NavigationContext navigationContext)
        {
            base.OnNavigatedTo(navigationContext);

            serviceObjectId = navigationContext.Uri.GetIdObject();
            var model = ObjectCache.GetModel<TModel>(serviceObjectId);
            // A missing cache entry ends navigation with NavigationException, leaving the previous
            // ViewModel in place.
            if (model == null)
            {
                throw new NavigationException();
            }
            
            // The delegate's result is assigned before the null check, so a null result still
            // raises a change notification before NavigationException is thrown.
            ViewModel = createViewModel(model);
            if (ViewModel == null)
            {
                throw new NavigationException();
            }
        }
        #endregion
    }
}
