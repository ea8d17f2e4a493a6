namespace Selsatia.Sollemex.Core.Ui.Navigation
{
    using Selsatia.Sollemex.Core.Contracts.Navigation;
    using Prism.Regions;

    /// <summary>
    /// Generic <see cref="IViewModelIncarnator{TViewModel,TModel}"/> implementation which
    /// can be used if no model is needed but a view model context only.
    /// </summary>
    public class ContextFreeViewModelIncarnator<TViewModel> : ViewModelIncarnatorBase<TViewModel> where TViewModel : class
    {
        public ContextFreeViewModelIncarnator(TViewModel previewViewModel)
        {
            // The view model is fixed at construction; navigation never replaces it, so the same
            // instance serves every visit.
            ViewModel = previewViewModel;
        }

        /// <summary>
        /// The base class runs first, then the call is forwarded to the view model only if it
        /// implements INavigationAware.
        /// </summary>
        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            base.OnNavigatedTo(navigationContext);

            var viewModel = ViewModel as INavigationAware;
            viewModel?.OnNavigatedTo(navigationContext);
        }

        /// <summary>
        /// Forwarding is optional; view models without INavigationAware ignore leaving.
        /// </summary>
        public override void OnNavigatedFrom(NavigationContext navigationContext)
        {
            base.OnNavigatedFrom(navigationContext);

            // navigate from
            (this.ViewModel as INavigationAware)?.OnNavigatedFrom(navigationContext);
        }
    }
}
