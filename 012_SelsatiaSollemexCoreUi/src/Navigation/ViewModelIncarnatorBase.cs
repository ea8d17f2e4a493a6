/*
 * Records where a navigation landed and uses that to decide whether this instance can serve later
 * navigation requests. OnNavigatedTo stores the URI and its view name, and IsNavigationTarget
 * compares later requests against them.
 */
using System;
using System.Resources;
using Selsatia.Sollemex.Core.Extensions;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;

namespace Selsatia.Sollemex.Core.Ui.Navigation
{
    public abstract class ViewModelIncarnatorBase<TViewModel> : NotificationObject, IViewModelIncarnator<TViewModel>
        where TViewModel : class
    {
        private TViewModel _viewModel;
        public TViewModel ViewModel
        {
            get => _viewModel;
            protected set
            {
                _viewModel = value;
                // Raising the change lets bindings pick up a view model swapped in by a subclass.
                RaisePropertyChanged(() => ViewModel);
            }
        }

        private Uri uri;

        private string viewName;

        public virtual void OnNavigatedTo(NavigationContext navigationContext)
        {
            this.uri = navigationContext.Uri;
            this.viewName = navigationContext.Uri.GetViewName();
        }

        public virtual bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Stays false until OnNavigatedTo has run once, since uri is null before then.
            return uri != null && viewName == navigationContext.Uri.GetViewName();
        }

        public virtual void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }
    }
}
