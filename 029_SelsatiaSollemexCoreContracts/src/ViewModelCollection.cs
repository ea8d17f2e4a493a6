/*
 * Observable collection of view models, which can be built from models by passing each one through
 * a creator in enumeration order. It also finds a view model by id and keeps collection observers
 * so they can all be unregistered in one call.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Interfaces;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;
using Selsatia.Sollemex.Universal.Interfaces.Helper;

namespace Selsatia.Sollemex.Core.Contracts
{
	public class ViewModelCollection<TModel, TViewModel> : SelsatiaObservableCollection<TViewModel>, IViewModelCollection<TViewModel> where TViewModel : IViewModel
	{
		private readonly IList<ICollectionObserver> observers = new List<ICollectionObserver>();

		public ViewModelCollection()
		{
		}

		public ViewModelCollection(IEnumerable<TModel> models, IViewModelCreator<TModel, TViewModel> creator)
		{
			foreach (var model in models)
			{
				AddModelInternal(model, creator);
			}
		}

		/// <summary>
		/// Returns the first view model whose Id equals the given id, or the default of TViewModel
		/// when none matches.
		/// </summary>
		public TViewModel this[IIdObject id] => this.FirstOrDefault(vm => vm.Id.Equals(id));

		public void SetObserver(ICollectionObserver collectionObserver)
		{
			observers.Add(collectionObserver);
		}

		public void Unregister()
		{
			// Tells every stored observer to unregister; the list itself is left unchanged.
			observers.ForEach(o => o.Unregister());
		}

		private void AddModelInternal(TModel model, IViewModelCreator<TModel, TViewModel> creator)
		{
			var viewModel = creator.Create(model);
			Add(viewModel);
		}
	}
}
