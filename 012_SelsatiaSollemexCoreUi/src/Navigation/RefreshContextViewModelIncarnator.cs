/*
 * Reuses one view model for one view name and points it at whichever model the navigation URI
 * identifies. On each navigation the id from the URI is stored, the view name is fixed at the
 * first navigation, and the cached model for that id is handed to the view model through
 * IRefreshableViewModel. The pre-delete subscription made in the constructor clears the side bar
 * region when the deleted object is the current one, then unsubscribes and forgets the id. Dispose
 * disposes the view model when it implements IDisposable.
 */
using System;
using System.ComponentModel;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.ViewModelIncarnation;
using Selsatia.Sollemex.Core.Ui.Interfaces.DataPoints;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using Prism.Events;
using Prism.Regions;
using Selsatia.Sollemex.Universal.Infrastructure;

namespace Selsatia.Sollemex.Core.Ui.Navigation
{
    public class RefreshContextViewModelIncarnator<TViewModel, TModel> : ViewModelIncarnator<TViewModel, TModel>, INavigationAware,
        INotifyPropertyChanged, IDisposable where TViewModel : class where TModel : class, IServiceObject
    {
        private readonly IRegionResetter regionResetter;
        private readonly IEventAggregator eventAggregator;
        private string CurrentViewName { set; get; }
        private IIdObject CurrentServiceObjectId { set; get; }

        public RefreshContextViewModelIncarnator(Func<TModel, TViewModel> createViewModel, IObjectCacheFacade objectCache, IEventAggregator eventAggregator, IRegionResetter regionResetter)
            : base(createViewModel, objectCache)
        {
            this.eventAggregator = eventAggregator;
            this.regionResetter = regionResetter;
            this.eventAggregator.GetEvent<PreDeleteEntityEvent>().Subscribe(HandlePreDeleteEvent);
        }

        public void Dispose()
        {
            var disp = ViewModel as IDisposable;
            disp?.Dispose();
        }

        public override bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Before the first OnNavigatedTo the stored name is null, so any URI with a non-null
            // view name is refused; afterwards only the first recorded view name matches.
            if (navigationContext.Uri.GetViewName() != this.CurrentViewName)
            {
                return false;
            }

            return true;
        }

        public new  void OnNavigatedTo(NavigationContext navigationContext)
        {
            base.OnNavigatedTo(navigationContext);
            // This stored id is what the pre-delete handler compares against.
            this.CurrentServiceObjectId = navigationContext.Uri.GetIdObject();
            this.SetCurrentViewName(navigationContext);
            this.RefreshContextOfViewModel(navigationContext.Uri.GetIdObject());
        }

        private void SetCurrentViewName(NavigationContext navigationContext)
        {
            // Only the first navigation sets the name, so later URIs with another view name don't
            // change what IsNavigationTarget accepts.
            if (this.CurrentViewName == null)
            {
                var navigationUriViewName = navigationContext.Uri.GetViewName();
                this.CurrentViewName = navigationUriViewName;
            }
        }

        private void HandlePreDeleteEvent(PreDeleteEntityEventArgs obj)
        {
            this.RemoveMySideBarFromRegion(obj);
        }

        private void RemoveMySideBarFromRegion(PreDeleteEntityEventArgs obj)
        {
            if (obj.ServiceObject.Id.Equals(this.CurrentServiceObjectId))
            {
                // The model is read from the cache with the id that is still set here; the id is
                // cleared only after the region has been reset.
                var currentModel = (IServiceObject) this.ObjectCache.GetModel<TModel>(this.CurrentServiceObjectId);
                this.regionResetter.ClearViewByModel("DataPointsSideBarRegion", currentModel);
                // After a match the handler unsubscribes, so this instance reacts to at most one
                // delete.
                this.eventAggregator.GetEvent<PreDeleteEntityEvent>().Unsubscribe(this.HandlePreDeleteEvent);
                this.CurrentServiceObjectId = null;
            }
        }

        private void RefreshContextOfViewModel(IIdObject getIdObject)
        {
            var refreshableViewModel = this.ViewModel as IRefreshableViewModel;
            // The model is looked up by the id in the URI and passed to the view model as its new
            // context.
            var currentModel = (IServiceObject) this.ObjectCache.GetModel<TModel>(getIdObject);
            refreshableViewModel.SetNewContext(currentModel);
        }
    }
}
