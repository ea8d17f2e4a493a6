/*
 * Turns a model collection into a view model collection that keeps itself in step with its source.
 * Each Create first builds view models for the current models through the shared creator. It then
 * attaches a CollectionObserver on the same source with the same creator, so later source changes
 * flow into the new collection. The two overloads differ only in how they read the source.
 */
using Selsatia.Sollemex.Core.Ui.Interfaces.ViewModel;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using System.Collections.Specialized;
using System.Linq;

namespace Selsatia.Sollemex.Core.Ui.ViewModel
{
    using Selsatia.Sollemex.Core.Contracts;
    public class ViewModelCollectionFactory<TModel, TViewModel> : IViewModelCollectionFactory<TModel, TViewModel> where TViewModel : IViewModel
    {
        private readonly IViewModelCreator<TModel, TViewModel> creator;

        private readonly IWeakCollectionChangeEventManagerProvider weakCollectionChangeEventManagerProvider;

        public ViewModelCollectionFactory(IViewModelCreator<TModel, TViewModel> creator,
                                          IWeakCollectionChangeEventManagerProvider
                                              weakCollectionChangeEventManagerProvider)
        {
            this.creator = creator;
            this.weakCollectionChangeEventManagerProvider = weakCollectionChangeEventManagerProvider;
        }

        public IViewModelCollection<TViewModel> Create(IServiceObjectReadOnlyCollection models)
        {
            // OfType keeps only items that are TModel, so other service objects get no view model.
            // The source must also implement INotifyCollectionChanged, or the cast in the next
            // statement throws InvalidCastException.
            IViewModelCollection<TViewModel> viewModels = new ViewModelCollection<TModel, TViewModel>(models.OfType<TModel>(), creator);

            viewModels.SetObserver(new CollectionObserver<TModel, TViewModel>((INotifyCollectionChanged) models,
                                                                              viewModels, creator));
            return viewModels;
        }

        public IViewModelCollection<TViewModel> Create(IObservableCollection<TModel> models)
        {
            IViewModelCollection<TViewModel> viewModels = new ViewModelCollection<TModel, TViewModel>(models, creator);

            // The observer is given the same creator that built the initial items, so view models
            // added later are made the same way.
            viewModels.SetObserver(new CollectionObserver<TModel, TViewModel>(models, viewModels, creator));
            return viewModels;
        }
    }
}
