using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using Prism.Mvvm;
using Prism.Regions;

namespace Selsatia.Sollemex.Core.Ui.ViewModel
{
    /// <summary>
    /// Selects the model object to be displayed inside the view model (see
    /// also <see cref="ISelectable"/>) or provides the facility to forward
    /// the selection to a sub view model.
    /// </summary>
    /// <typeparam name="T">The type of the view model in which the
    /// <see cref="IViewModelIncarnator"/> this decorator incarnates.</typeparam>
    public class SelectItemViewModelIncarnatorDecorator<T> : BindableBase, IViewModelIncarnator<T>, INavigationAware
    {
        private readonly IViewModelIncarnator<T> decoratedIncarnator;
        private IIdObject itemToSelect;

        public SelectItemViewModelIncarnatorDecorator(IViewModelIncarnator<T> decoratedIncarnator)
        {
            this.decoratedIncarnator = decoratedIncarnator;
        }

        public T ViewModel => decoratedIncarnator.ViewModel;

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            ((INavigationAware)decoratedIncarnator).OnNavigatedTo(navigationContext);

            // The decorated incarnator is notified first, and the selection below then acts on
            // whatever view model it holds.
            itemToSelect = navigationContext.Uri.GetItemToSelect();

            if (itemToSelect != null)
            {
                // A view model that is not ISelectable ignores the selection, and a URI without an
                // item to select leaves the current selection unchanged.
                var selectable = ViewModel as ISelectable;
                selectable?.SelectById(itemToSelect);
            }
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // All three navigation callbacks are forwarded by casting, so the decorated incarnator
            // must implement INavigationAware or these calls throw.
            return ((INavigationAware)decoratedIncarnator).IsNavigationTarget(navigationContext);
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            ((INavigationAware)decoratedIncarnator).OnNavigatedFrom(navigationContext);
        }
    }
}
