/*
 * A generic incarnator that stores a view model instance, supplied through its constructor, in the
 * ViewModel property of its base class.
 */
using Selsatia.Sollemex.Core.Contracts.Navigation;

namespace Selsatia.Sollemex.Core.Ui.ComponentConnection.ViewModels
{
    public class ConnectionContainerViewModelIncarnator<TViewModel> : ViewModelIncarnatorBase<TViewModel>
        where TViewModel : class
    {
        public ConnectionContainerViewModelIncarnator(TViewModel viewModel)
        {
            this.ViewModel = viewModel;
        }
    }
}
