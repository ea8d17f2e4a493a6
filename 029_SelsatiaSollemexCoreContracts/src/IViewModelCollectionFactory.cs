/*
 * Builds a view model collection from an observable collection of models; the model type is
 * contravariant.
 */
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.Contracts
{
	public interface IViewModelCollectionFactory<in TModel, TViewModel> where TViewModel : IViewModel
	{
		IViewModelCollection<TViewModel> Create(IObservableCollection<TModel> models);
	}
}
