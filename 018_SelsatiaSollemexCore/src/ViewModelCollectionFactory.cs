namespace Selsatia.Sollemex.Core
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.Interfaces;
    using IServiceObjectReadOnlyCollection = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObjectReadOnlyCollection;
    using Selsatia.Sollemex.Universal.Interfaces.Helper;

    using System.Linq;

    /// <inheritdoc />
    /// <summary>
    /// The view model collection factory.
    /// </summary>
    /// <typeparam name="TModel">
    /// Type of the model
    /// </typeparam>
    /// <typeparam name="TViewModel">
    /// Type of the view model
    /// </typeparam>
    public class ViewModelCollectionFactory<TModel, TViewModel> : IViewModelCollectionFactory<TModel, TViewModel>
        where TModel : class where TViewModel : IViewModel
    {
        /// <summary>
        /// The view model creator.
        /// </summary>
        private readonly IViewModelCreator<TModel, TViewModel> creator;

        private readonly IWeakCollectionChangeEventManagerProvider weakCollectionChangeEventManagerProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewModelCollectionFactory{TModel,TViewModel}"/> class. 
        /// </summary>
        /// <param name="creator">The view model creator</param>
        /// <param name="weakCollectionChangeEventManagerProvider">Provider for common weak collection change events that are managed by strong events.</param>
        public ViewModelCollectionFactory(IViewModelCreator<TModel, TViewModel> creator, IWeakCollectionChangeEventManagerProvider weakCollectionChangeEventManagerProvider)
        {
            this.creator = creator;
            this.weakCollectionChangeEventManagerProvider = weakCollectionChangeEventManagerProvider;
        }

        /// <summary>
        /// The create method.
        /// </summary>
        /// <param name="models">
        /// The models.
        /// </param>
        /// <returns>
        /// The view model collection.
        /// </returns>
        public IViewModelCollection<TViewModel> Create(IServiceObjectReadOnlyCollection models)
        {
            // Only elements of the collection that are TModel get a view model; elements of any
            // other type are skipped here, so the view model list can hold fewer items than the
            // service collection.
            var viewModelCollection = new Contracts.ViewModelCollection<TModel, TViewModel>(models.OfType<TModel>(), this.creator);

            // The observer is built after the collection is filled from the current models, so it
            // only has to carry later changes from the model list into the view model list.
            var observer = new Contracts.CollectionObserver<TModel, TViewModel>(models, viewModelCollection, this.creator, this.weakCollectionChangeEventManagerProvider);

            // The collection is handed its observer, which is created over that same collection,
            // so the two are linked only once both exist.
            viewModelCollection.SetObserver(observer);

            return viewModelCollection;
        }

        /// <summary>
        /// Same order as the other overload, but every model is taken without type filtering.
        /// </summary>
        public IViewModelCollection<TViewModel> Create(IObservableCollection<TModel> models)
        {
            var viewModelCollection = new Contracts.ViewModelCollection<TModel, TViewModel>(models, this.creator);

            var observer = new Contracts.CollectionObserver<TModel, TViewModel>(models, viewModelCollection, this.creator, this.weakCollectionChangeEventManagerProvider);

            viewModelCollection.SetObserver(observer);

            return viewModelCollection;
        }
    }
}
