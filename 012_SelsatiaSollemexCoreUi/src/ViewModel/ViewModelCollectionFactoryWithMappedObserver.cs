/*
 * Builds view model collections by creating one view model per model. It records each model with
 * its view model in a dictionary. It then attaches an observer that gets the model collection's
 * change notifications. The observer receives the same dictionary, so it starts from the view
 * models already made. The two public entry points differ only in how they enumerate the models,
 * and both finish in the private builder.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using IServiceObjectReadOnlyCollection = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObjectReadOnlyCollection;

namespace Selsatia.Sollemex.Core.Ui.ViewModel
{
    /// <summary>
    /// Given a collection of model objects creates an view model collection
    /// and registers an observer that reacts to changes in the model collection
    /// by updating the view model collection accordingly.
    /// </summary>
    /// <typeparam name="TModel">The type of the model object.</typeparam>
    /// <typeparam name="TViewModel">The type of the view model.</typeparam>
    public class ViewModelCollectionFactoryWithMappedObserver<TModel, TViewModel> : IViewModelCollectionFactory<TModel, TViewModel>
        where TViewModel : IViewModel
    {
        /// <summary>
        /// Makes the view model for one model; it is also passed on to the observer.
        /// </summary>
        private readonly IViewModelCreator<TModel, TViewModel> creator;
        private readonly IWeakCollectionChangeEventManagerProvider weakCollectionChangeEventManagerProvider;

        public ViewModelCollectionFactoryWithMappedObserver(IViewModelCreator<TModel, TViewModel> creator, IWeakCollectionChangeEventManagerProvider weakCollectionChangeEventManagerProvider)
        {
            this.creator = creator;
            this.weakCollectionChangeEventManagerProvider = weakCollectionChangeEventManagerProvider;
        }

        public IViewModelCollection<TViewModel> Create(IObservableCollection<TModel> models)
        {
            var mapping = new Dictionary<TModel, TViewModel>();
            // Dictionary.Add throws if the same model appears twice, so the source must hold
            // models that are distinct by their equality.
            models.Foreach(model => mapping.Add(model, creator.Create(model)));

            return CreateViewModelCollection(models, mapping);
        }

        public IViewModelCollection<TViewModel> Create(IServiceObjectReadOnlyCollection models)
        {
            IDictionary<TModel, TViewModel> mapping = new Dictionary<TModel, TViewModel>();
            // Items that are not of type TModel are skipped and get no view model.
            models.OfType<TModel>().Foreach(model => mapping.Add(model, creator.Create(model)));

            return CreateViewModelCollection(models, mapping);
        }

        private IViewModelCollection<TViewModel> CreateViewModelCollection(INotifyCollectionChanged models, IDictionary<TModel, TViewModel> mapping)
        {
            IViewModelCollection<TViewModel> viewModels = new Selsatia.Sollemex.Core.Contracts.ViewModelCollection<TModel, TViewModel>();
            // Follows the dictionary's enumeration order, which is not guaranteed to match the
            // order of the models.
            mapping.Values.Foreach(viewModels.Add);

            // The observer gets the model source as INotifyCollectionChanged, the target
            // collection, the creator, the weak event manager provider and the mapping built
            // above.
            viewModels.SetObserver(new MapByReferenceCollectionObserver<TModel, TViewModel>(models, viewModels, creator, weakCollectionChangeEventManagerProvider, mapping));

            return viewModels;
        }
    }
}
