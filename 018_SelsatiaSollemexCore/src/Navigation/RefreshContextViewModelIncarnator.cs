/*
 * Keeps one view model alive across navigations to the same view, points it at whichever cached
 * model the navigation URI names, and removes its side bar when that model is about to be deleted.
 * The constructor subscribes to the pre-delete event. OnNavigatedTo records the URI's id, and on
 * the first navigation only, the view name. It then fetches the model from the cache and hands it
 * to the view model through IRefreshableViewModel. IsNavigationTarget compares later view names
 * against the recorded one, so Prism can reuse this instance. A pre-delete event for the current
 * id clears the side-bar view, drops the subscription and resets the id.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Cache;
using Selsatia.Sollemex.Core.DataPoints.Interfaces;
using Selsatia.Sollemex.Core.Extensions;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using Prism.Regions;
using System;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
namespace Selsatia.Sollemex.Core.Navigation
{
    public class RefreshContextViewModelIncarnator<TViewModel, TModel> : ViewModelIncarnator<TViewModel, TModel>, INavigationAware, IDisposable where TModel : class, IServiceObject where TViewModel : class
    {
        private readonly IRegionResetter regionResetter;
        private readonly IEventAggregator eventAggregator;
        public RefreshContextViewModelIncarnator(
            Func<TModel, TViewModel> createViewModel,
            IObjectCacheFacade objectCache,
            IEventAggregator eventAggregator,
            IRegionResetter regionResetter)
            : base(createViewModel, objectCache)
        {
            this.eventAggregator = eventAggregator;
            this.regionResetter = regionResetter;
            this.eventAggregator.GetEvent<PreDeleteEntityEvent>().Subscribe(HandlePreDeleteEvent);
        }
        private string CurrentViewName { get; set; }
        

        private IIdObject CurrentServiceObjectId { get; set; }


        /// <summary>
        /// Disposes the view model when it implements IDisposable; otherwise nothing happens.
        /// </summary>
        public new void Dispose()
        {
            var disposable = this.ViewModel as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        

        public override bool IsNavigationTarget(NavigationContext navigationContext)
        {
            var navigationContextViewName = navigationContext.Uri.GetViewName();

            // Before the first OnNavigatedTo, CurrentViewName is null, so any URI with a non-null
            // view name is rejected.
            if (navigationContextViewName != CurrentViewName)
            {
                return false;
            }
            return true;
        }

        public new void OnNavigatedTo(NavigationContext navigationContext)
        {
            base.OnNavigatedTo(navigationContext);
            CurrentServiceObjectId = navigationContext.Uri.GetIdObject();
            SetCurrentViewName(navigationContext);

            RefreshContextOfViewModel(navigationContext.Uri.GetIdObject());
        }

        private void SetCurrentViewName(NavigationContext navigationContext)
        {
            // Only the first navigation sets the name; later navigations reach here only after
            // IsNavigationTarget matched the same name.
            if (CurrentViewName == null)
            {
                var navigationViewName = navigationContext.Uri.GetViewName();
                CurrentViewName = navigationViewName;
            }
        }

        private void HandlePreDeleteEvent(PreDeleteEntityEventArgs obj)
        {
            this.RemoveMySideBarFromRegion(obj);
        }

        private void RemoveMySideBarFromRegion(PreDeleteEntityEventArgs obj)
        {
            if (obj.ServiceObject.Id.Equals(CurrentServiceObjectId))
            {
                // The model is fetched before CurrentServiceObjectId is cleared below, because the
                // cache lookup needs that id.
                var myCurrentModel = (IServiceObject)ObjectCache.GetModel<TModel>(CurrentServiceObjectId);
                this.regionResetter.ClearViewByModel("DataPointsSideBarRegion", myCurrentModel);
                // After unsubscribing, no later delete event reaches this instance, even for a
                // model navigated to afterwards.
                this.eventAggregator.GetEvent<PreDeleteEntityEvent>().Unsubscribe(HandlePreDeleteEvent);
                CurrentServiceObjectId = null;
            }
        }
        
        private void RefreshContextOfViewModel(IIdObject getIdObject)
        {
            var viewModelSettings = this.ViewModel as IRefreshableViewModel;
            var model = (IServiceObject)ObjectCache.GetModel<TModel>(getIdObject);
            viewModelSettings.SetNewContext(model);
        }
    }
}
