/*
 * A non-generic factory that resolves the pieces of a synchronised view model collection from a
 * generic factory at call time. Create resolves a view model creator for the model and view model
 * types, then builds the collection from the source items that are TModel. It then resolves a
 * collection observer, handing it the source, the new collection and that same creator, and
 * attaches it. The filtered overload wraps this result with a predicate through the filtered
 * collection factory.
 */
using System;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces;
using System.Collections.Generic;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using System.Collections.Specialized;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Autofac;
using Autofac.Core;
using System.Linq;

namespace Selsatia.Sollemex.Core.Ui
{
    public class ViewModelCollectionFactory
    {
        private readonly IGenericFactory context;
        private readonly IFilteredCollectionFactory filteredCollectionFactory;
  
        public ViewModelCollectionFactory(IGenericFactory context, IFilteredCollectionFactory filteredCollectionFactory)
        {
            this.filteredCollectionFactory = filteredCollectionFactory;
            this.context = context;
        }

        public IViewModelCollection<TViewModel> Create<TModel, TViewModel>(IServiceObjectReadOnlyCollection models)
            where TModel : IServiceObject
            where TViewModel:IViewModel
        {
            // A creator is resolved on every call, so separate collections are not tied to one
            // creator instance by this class.
            var creator = context.Create<IViewModelCreator<TModel, TViewModel>>();
            var viewModels = new ViewModelCollection<TModel, TViewModel>(models.OfType<TModel>(), creator);

            // TypedParameter matches constructor parameters by type, so the observer gets the
            // source as INotifyCollectionChanged, the collection as ICollection of TViewModel, and
            // the shared creator.
            var observer = context.Create<ICollectionObserver<TModel, TViewModel>>(
                new TypedParameter(typeof(INotifyCollectionChanged), models),
                new TypedParameter(typeof(ICollection<TViewModel>), viewModels),
                new TypedParameter(typeof(IViewModelCreator<TModel, TViewModel>), creator));


            viewModels.SetObserver(observer);
            return viewModels;
        }

        public IFilteredCollection<TViewModel> Create<TModel, TViewModel>(IServiceObjectReadOnlyCollection models, Predicate<TViewModel> func)
            where TModel : IServiceObject
            where TViewModel : IViewModel
        {
            var viewModels = Create<TModel, TViewModel>(models);
            // The filter applies over the synchronised collection, so view models added later by
            // the observer are tested against the predicate too.
            var collection = filteredCollectionFactory.Create<TViewModel>(viewModels, func);
            return collection;
        }


    }
}
