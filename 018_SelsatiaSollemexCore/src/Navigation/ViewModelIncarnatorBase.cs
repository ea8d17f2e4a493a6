/*
 * Base for navigation targets that hold a view model and remember the URI and view name of the
 * last navigation to them. A later navigation counts as a target only if an earlier OnNavigatedTo
 * stored a URI and the view names match; derived classes override both methods to add checks.
 */
using Prism.Regions;
using System;
using Selsatia.Sollemex.Core.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces.Core;

namespace Selsatia.Sollemex.Core.Navigation
{
    public abstract class ViewModelIncarnatorBase<TViewModel> : Microsoft.Practices.Prism.ViewModel.NotificationObject, IViewModelIncarnator<TViewModel>
        where TViewModel : class
    {
        private TViewModel viewModel;
        private Uri uri;
        private string viewName;

        public TViewModel ViewModel
        {
            get { return viewModel; }
            // Only derived classes set the view model; each set raises PropertyChanged so bindings
            // on ViewModel update.
            protected set
            {
                viewModel = value;
                RaisePropertyChanged(() => ViewModel);
            }
        }

        #region INavigationAware Members

        public virtual void OnNavigatedTo(NavigationContext navigationContext)
        {
            uri = navigationContext.Uri;
            viewName = navigationContext.Uri.GetViewName();
        }

        public virtual bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Before any OnNavigatedTo, uri is null and the result is false, so a fresh instance
            // is never matched.
            return uri != null && viewName == navigationContext.Uri.GetViewName();
        }

        public virtual void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        #endregion
    }
}
