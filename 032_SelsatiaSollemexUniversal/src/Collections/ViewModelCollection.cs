/*
 * Observable collection of view models that can be seeded from models through a creator and
 * searched by Id. It keeps the observers feeding it so they can be unregistered together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

namespace Selsatia.Sollemex.Universal.Collections
{
    public class ViewModelCollection<TModel, TViewModel> : SelsatiaObservableCollection<TViewModel>, IViewModelCollection<TViewModel>
        where TViewModel : IViewModel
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
        /// Linear scan that returns the first view model whose Id equals the given one, or default
        /// when none does.
        /// </summary>
        public TViewModel this[IIdObject id]
        {
            get { return this.FirstOrDefault(vm => vm.Id.Equals(id)); }
        }

        public void SetObserver(ICollectionObserver collectionObserver)
        {
            observers.Add(collectionObserver);
        }

        /// <summary>
        /// Observers accumulate through SetObserver and are not removed here, so a second call
        /// unregisters each of them again.
        /// </summary>
        public void Unregister()
        {
            observers.ForEach(o => o.Unregister());
        }

        private void AddModelInternal(TModel model, IViewModelCreator<TModel, TViewModel> creator)
        {
            TViewModel vm = creator.Create(model);
            Add(vm);
        }
    }
}
