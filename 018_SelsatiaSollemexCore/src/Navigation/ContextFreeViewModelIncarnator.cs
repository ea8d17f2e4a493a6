/*
 * Incarnator that wraps an already created view model instead of building one during navigation.
 */
namespace Selsatia.Sollemex.Core.Navigation
{
    public class ContextFreeViewModelIncarnator<TViewModel> : ViewModelIncarnatorBase<TViewModel> 
        where TViewModel : class
    {
        public ContextFreeViewModelIncarnator(TViewModel viewModel)
        {
            this.ViewModel = viewModel;
        }
    }
}
