/*
 * Builds function tile view-model collections from a service-object collection. Each Create keeps
 * only the source's IFunctionModel items and resolves the collection through the generic factory
 * with those items. It then resolves a collection observer that takes the unfiltered source as its
 * change-notification source and the new collection as its target, and attaches that observer. The
 * explicit interface method casts its models to IServiceObjectReadOnlyCollection and forwards to
 * the first Create.
 */
namespace Selsatia.Sollemex.Core.Ui.Channels
{
    using System.Collections.Generic;
    using System.Linq;
    using Autofac;
    using Contracts;
    using Contracts.Channel;
    using ViewModel;
    using ConfigurationServiceClient.Contracts;
    using Contracts.Device.ViewModel;
    using Interfaces.ViewModel;
    using Universal.Collections;
    using Universal.Interfaces;
    using Universal.Interfaces.Helper;
    using IServiceObjectReadOnlyCollection = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObjectReadOnlyCollection;
    using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

    /// <summary>
    /// Creating collections of <see cref="IFunctionTileViewModel"/> objects
    /// </summary>
    public class FunctionViewModelCollectionFactory :
        IFunctionViewModelCollectionFactory
    {
        private readonly IGenericFactory context;

        public FunctionViewModelCollectionFactory(IGenericFactory context)
        {
            this.context = context;
        }

        public IFunctionViewModelCollection Create(IServiceObjectReadOnlyCollection channelModelCollection)
        {
            // OfType is deferred, so the filter runs when the collection enumerates it, and
            // non-function items are skipped. For example, a source holding two function models
            // and one other object passes two models on. The source Id is passed as well, so the
            // collection gets its IIdObject.
            var viewModelCollection = this.context.Create<IFunctionViewModelCollection>(
                new TypedParameter(
                    typeof(IEnumerable<IFunctionModel>),
                    channelModelCollection.OfType<IFunctionModel>()),
                new TypedParameter(
                    typeof(IIdObject),
                    channelModelCollection.Id));

            // The whole source is given as the change source, not the filtered sequence, because
            // only the source raises collection-changed events.
            viewModelCollection.SetObserver(this.context.Create<ICollectionObserver<IFunctionModel, IFunctionTileViewModel>>(
                new TypedParameter(
                    typeof(System.Collections.Specialized.INotifyCollectionChanged),
                    channelModelCollection),
                new TypedParameter(
                    typeof(ICollection<IFunctionTileViewModel>),
                    viewModelCollection)));

            return viewModelCollection;
        }

        /// <summary>
        /// Forwards to Create; the models are the repository's collection.
        /// </summary>
        IViewModelCollection<IFunctionTileViewModel> IViewModelCollectionFactory<IChannelViewModel, IFunctionTileViewModel>.Create(IObservableCollection<IChannelViewModel> models)
        {
            // This is an explicit reference cast, so it throws InvalidCastException when models is
            // not an IServiceObjectReadOnlyCollection.
            return Create((IServiceObjectReadOnlyCollection)models);
        }

        /// <summary>
        /// Works like the first Create, except that the caller picks the view-model type. No
        /// IIdObject parameter is passed, so the resolved collection receives no channel Id from
        /// here.
        /// </summary>
        public IViewModelCollection<TViewModel> Create<TViewModel>(IServiceObjectReadOnlyCollection channelModelCollection)
            where TViewModel : IViewModel
        {
            var viewModelCollection = this.context.Create<IViewModelCollection<TViewModel>>(
                new TypedParameter(
                    typeof(IEnumerable<IFunctionModel>),
                    channelModelCollection.OfType<IFunctionModel>()));

            // The target is typed as ICollection<TViewModel>, matching the observer's target type.
            viewModelCollection.SetObserver(this.context.Create<ICollectionObserver<IFunctionModel, TViewModel>>(
                new TypedParameter(
                    typeof(System.Collections.Specialized.INotifyCollectionChanged),
                    channelModelCollection),
                new TypedParameter(
                    typeof(ICollection<TViewModel>),
                    viewModelCollection)));

            return viewModelCollection;
        }
    }
}
