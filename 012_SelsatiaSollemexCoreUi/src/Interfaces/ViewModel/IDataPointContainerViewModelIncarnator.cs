using Selsatia.Sollemex.Universal.Interfaces.Core;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.ViewModel
{
    /// <summary>
    /// Incarnator of the data point container view's view model.
    /// </summary>
    public interface IDataPointContainerViewModelIncarnator<TViewModel> : IViewModelIncarnator<TViewModel> where TViewModel : class
    {
    }
}
