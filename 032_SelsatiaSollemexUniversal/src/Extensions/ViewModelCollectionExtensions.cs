/*
 * Connects a view-model collection to a model collection. Each ObserveOn overload registers a
 * CollectionObserver that keeps the two in step, then optionally copies the models already present
 * through the creator. The model collection must implement INotifyCollectionChanged and the target
 * must be an ICollection of the view-model type, or the casts throw.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

namespace Selsatia.Sollemex.Universal.Extensions
{
    public static class ViewModelCollectionExtensions
    {
        public static void ObserveOn<TModel, TViewModel>(this IViewModelCollection<TViewModel> me,
            IServiceObjectReadOnlyCollection modelCollection, IViewModelCreator<TModel, TViewModel> creator, bool readExisting = true)
            where TViewModel : IViewModel
        {
            // Uses the observer constructor that takes no weak event manager provider.
            me.SetObserver(new CollectionObserver<TModel, TViewModel>((INotifyCollectionChanged) modelCollection, (ICollection<TViewModel>) me, creator));

            if (readExisting)
            {
                // Each existing item is cast to TModel. With readExisting false, only later
                // changes are mirrored.
                foreach (IServiceObject o in modelCollection)
                {
                    TViewModel vm = creator.Create((TModel) o);
                    me.Add(vm);
                }
            }
        }

        public static void ObserveOn<TModel, TViewModel>(this IViewModelCollection<TViewModel> me,
            IObservableCollection<TModel> modelCollection, IViewModelCreator<TModel, TViewModel> creator, bool readExisting = true)
            where TViewModel : IViewModel
        {
            me.SetObserver(new CollectionObserver<TModel, TViewModel>((INotifyCollectionChanged) modelCollection, (ICollection<TViewModel>) me, creator));
            if (readExisting)
            {
                foreach (TModel o in modelCollection)
                {
                    TViewModel vm = creator.Create(o);
                    me.Add(vm);
                }
            }
        }
    }
}
