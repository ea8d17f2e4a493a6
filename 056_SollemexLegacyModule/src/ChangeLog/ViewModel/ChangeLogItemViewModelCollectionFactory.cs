namespace Sollemex.LegacyModule.ChangeLog.ViewModel
{
    using System.Collections.Specialized;
    using System.Linq;

    using Autofac;

    using Sollemex.LegacyModule.Contracts.ChangeLog;

    using Selsatia.Sollemex.Core.Interfaces.ViewModel;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Interfaces.Helper;

    /// <summary>
    ///     Represents a <see cref="IChangeLogItemViewModelCollectionFactory" /> which creates a <see cref="IChangeLogItemViewModelCollection"/> object.
    /// </summary>
    public class ChangeLogItemViewModelCollectionFactory : IChangeLogItemViewModelCollectionFactory
    {
        /// <summary>
        /// The generic factory
        /// </summary>
        private readonly IGenericFactory genericFactory;

        /// <summary>
        ///     Initializes a new instance of the <see cref="ChangeLogItemViewModelCollectionFactory" /> class.
        /// </summary>
        /// <param name="genericFactory">The generic factory.</param>
        public ChangeLogItemViewModelCollectionFactory(IGenericFactory genericFactory)
        {
            this.genericFactory = genericFactory;
        }

        /// <summary>
        ///     Creates the specified models.
        /// </summary>
        /// <param name="models">The models.</param>
        /// <returns>A IChangeLogItemViewModelCollection.</returns>
        public IChangeLogItemViewModelCollection Create(IServiceObjectReadOnlyCollection models)
        {
            // The models are cast to the non-generic IEnumerable so OfType can filter them, and
            // any item that is not an IChangeLogItemModel is dropped without notice. The
            // TypedParameter type must match the collection constructor's parameter type exactly,
            // or Autofac will not bind it.
            var viewModels = this.genericFactory.Create<IChangeLogItemViewModelCollection>(new TypedParameter(typeof(System.Collections.Generic.IEnumerable<IChangeLogItemModel>), ((System.Collections.IEnumerable)models).OfType<IChangeLogItemModel>()));

            // The observer gets the source as INotifyCollectionChanged, so the models collection
            // must implement that interface. It is given the view model collection as the target
            // it keeps in step with later changes to models.
            var observer = this.genericFactory.Create<ICollectionObserver>(
                                                                new TypedParameter(typeof(INotifyCollectionChanged), models),
                                                                new TypedParameter(typeof(System.Collections.Generic.ICollection<IChangeLogItemViewModel>), viewModels));

            // The observer is attached only after the view models have been built from the
            // filtered models.
            viewModels.SetObserver(observer);

            return viewModels;
        }
    }
}
