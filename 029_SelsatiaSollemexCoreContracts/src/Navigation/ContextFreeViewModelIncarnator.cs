namespace Selsatia.Sollemex.Core.Contracts.Navigation
{
    using Prism.Mvvm;
    using Prism.Regions;

    using Selsatia.Sollemex.Universal.Interfaces.Core;

    /// <summary>A concrete implementation of a navigation view model incarnator without a specific view model
    ///     pre-selection.</summary>
    public class ContextFreeViewModelIncarnator<TViewModel> : ViewModelIncarnatorBase<TViewModel>
        where TViewModel : class
    {
        /// <summary>Initializes a new instance of the <see cref="ContextFreeViewModelIncarnator{TViewModel}"/> class.</summary>
        /// <param name="viewModel">The view model.</param>
        public ContextFreeViewModelIncarnator(TViewModel viewModel)
        {
            // The view model is given from outside and set once; no context selects it.
            this.ViewModel = viewModel;
        }

        /// <summary>Called when the implementer has been navigated to.</summary>
        /// <param name="navigationContext">The navigation context.</param>
        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            // The base records URI and view name first, so the view model is notified after the
            // incarnator is ready.
            base.OnNavigatedTo(navigationContext);
            (this.ViewModel as INavigationAware)?.OnNavigatedTo(navigationContext);
        }

        /// <summary>Called when the implementer is no longer the navigation target.</summary>
        /// <param name="navigationContext">The navigation context.</param>
        public override void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // The view model is told only when it implements INavigationAware; otherwise this does
            // nothing beyond the base.
            base.OnNavigatedFrom(navigationContext);
            (this.ViewModel as INavigationAware)?.OnNavigatedFrom(navigationContext);
        }
    }
}
