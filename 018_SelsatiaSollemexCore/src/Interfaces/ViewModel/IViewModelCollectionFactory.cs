/*
 * Declares a factory that wraps an observable collection of models in a collection of view models.
 */
namespace Selsatia.Sollemex.Core.Interfaces.ViewModel
{
    using System.Collections.ObjectModel;

    using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

    public interface IViewModelCollectionFactory<TModel, TViewModel>
        where TViewModel : IViewModel
    {
        IViewModelCollection<TViewModel> Create(ObservableCollection<TModel> models);
    }
}
