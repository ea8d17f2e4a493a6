/*
 * Builds a view model collection for TModel items, either from an observable collection of models
 * or from a read-only service object collection; TModel is contravariant.
 */
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.ViewModel
{
    public interface IViewModelCollectionFactory<in TModel, TViewModel> where TViewModel : IViewModel
    {
       IViewModelCollection<TViewModel> Create(IObservableCollection<TModel> models);
       IViewModelCollection<TViewModel> Create(IServiceObjectReadOnlyCollection models);
    }
}
