/*
 * Wraps another view-model incarnator and hands it every call unchanged. The one addition is in
 * OnNavigatedTo: after the wrapped incarnator runs, it reads an element name from the navigation
 * URI through GetItemToFocus and stores it in the shared focus selection buffer.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using Prism.Mvvm;
using Prism.Regions;

namespace Selsatia.Sollemex.Core.Ui.ViewModel
{
    public class FocusElementIncarnatorDecorator<T> : BindableBase, IViewModelIncarnator<T>
    {
        private readonly IViewModelIncarnator<T> decoratedIncarnator;

        private readonly IFocusSelectionBuffer focusSelectionBuffer;

        public FocusElementIncarnatorDecorator(IViewModelIncarnator<T> decoratedIncarnator, IFocusSelectionBuffer focusSelectionBuffer)
        {
            this.decoratedIncarnator = decoratedIncarnator;
            this.focusSelectionBuffer = focusSelectionBuffer;
        }
        
        public T ViewModel => decoratedIncarnator.ViewModel;

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // The wrapped incarnator handles the navigation first, so the buffer is written only
            // after it has run.
            decoratedIncarnator.OnNavigatedTo(navigationContext);
            var elementName = navigationContext.Uri.GetItemToFocus();

            // A null name leaves the buffer's earlier ElementName in place rather than clearing
            // it.
            if (elementName != null)
            {
                focusSelectionBuffer.ElementName = elementName;
            }
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return decoratedIncarnator.IsNavigationTarget(navigationContext);
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            decoratedIncarnator.OnNavigatedFrom(navigationContext);
        }
    }
}
