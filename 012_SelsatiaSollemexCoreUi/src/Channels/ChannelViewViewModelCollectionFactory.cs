/*
 * Builds view-model collections for channel views out of a service-object collection, resolving
 * both the collection and its change observer from the injected generic factory with Autofac typed
 * parameters. Each Create first resolves the collection from the IChannelView items in the source.
 * It then resolves an observer that is handed the source's collection-change notifications and the
 * new collection as its target, and attaches it with SetObserver. The observer must be resolved
 * after the collection because the collection is one of its constructor arguments.
 */
#region

using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Device.ViewModel;
using Selsatia.Sollemex.Core.Ui.Interfaces;
using Selsatia.Sollemex.Core.Ui.Interfaces.ViewModel;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Autofac;
using Autofac.Core;
using Selsatia.Sollemex.Core.Contracts;
using IViewModel = Selsatia.Sollemex.Core.Contracts.IViewModel;


#endregion

namespace Selsatia.Sollemex.Core.Ui.Channels
{
    /// <summary>
    /// Class for creation of ViewModel Collections
    /// </summary>
    public class ChannelViewViewModelCollectionFactory : IChannelViewViewModelCollectionFactory, IViewModelCollectionFactory<IChannelViewModel, IChannelViewViewModel>
    {
        private readonly IGenericFactory context;


        public ChannelViewViewModelCollectionFactory(IGenericFactory context)
        {
            this.context = context;
        }

        #region IChannelViewViewModelCollectionFactory Members

        /// <summary>
        /// Create ViewModel Collection for service object collection
        /// </summary>
        public IChannelViewViewModelCollection Create(IServiceObjectReadOnlyCollection channelModelCollection)
        {
            // OfType keeps only the IChannelView items of the source, so other service objects get
            // no view model, and the source's Id becomes the collection's identifier.
            // TypedParameter matches constructor parameters by their declared type, so these types
            // must match the implementation's constructor exactly.
            var channelViewCollection = this.context.Create<IChannelViewViewModelCollection>(
                new TypedParameter(typeof (IEnumerable<IChannelView>), channelModelCollection.OfType<IChannelView>()),
                new TypedParameter(typeof (IIdObject), channelModelCollection.Id));

            channelViewCollection.SetObserver(this.context.Create<ICollectionObserver<IChannelView, IChannelViewViewModel>>(
                new TypedParameter(typeof (INotifyCollectionChanged), channelModelCollection),
                new TypedParameter(typeof (ICollection<IChannelViewViewModel>), channelViewCollection)));
          
            return channelViewCollection;
        }

        #endregion

        #region IViewModelCollectionFactory<IChannelViewModel,IChannelViewViewModel> Members

        /// <summary>
        /// Explicit implementation that forwards to the public Create, so both interfaces give the
        /// same collection with observer attached. The models are the repository's collection.
        /// </summary>
        Contracts.IViewModelCollection<IChannelViewViewModel> IViewModelCollectionFactory<IChannelViewModel, IChannelViewViewModel>.Create(IObservableCollection<IChannelViewModel> models)
        {
            // The cast throws InvalidCastException when models is not an
            // IServiceObjectReadOnlyCollection.
            return Create((IServiceObjectReadOnlyCollection)models);
        }

        #endregion

        #region Generic Create

        public Contracts.IViewModelCollection<TViewModel> Create<TViewModel>(IServiceObjectReadOnlyCollection channelModelCollection)
            where TViewModel : IViewModel
        {
            // Unlike the non-generic Create, this passes no Id parameter, so the resolved
            // collection is not given the source's identifier here.
            var channelViewCollection = this.context.Create<Contracts.IViewModelCollection<TViewModel>>(
                new TypedParameter(typeof(IEnumerable<IChannelView>), channelModelCollection.OfType<IChannelView>()));

            // The target collection parameter is typed as ICollection of TViewModel.
            channelViewCollection.SetObserver(this.context.Create<ICollectionObserver<IChannelView, TViewModel>>(
                new TypedParameter(typeof(INotifyCollectionChanged), channelModelCollection),
                new TypedParameter(typeof(ICollection<TViewModel>), channelViewCollection)));

            return channelViewCollection;
        }

        #endregion
    }
}
