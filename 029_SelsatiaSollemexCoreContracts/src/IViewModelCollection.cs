/*
 * Observable and synchronized collection of view models that can also be indexed by an IIdObject
 * id instead of by position.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces.Helper;

namespace Selsatia.Sollemex.Core.Contracts
{
	public interface IViewModelCollection<TViewModel> : IObservableCollection<TViewModel>, ISynchronizedCollection<TViewModel> where TViewModel : IViewModel
	{
		TViewModel this[IIdObject id] { get; }
	}
}
