/*
 * Builds view-model collections for channel views out of a read-only service object collection,
 * resolving every piece through the injected generic factory with Autofac typed parameters. Each
 * Create first resolves the collection seeded with the source's IChannelView items. It then
 * resolves a collection observer bound to the source's change notifications and to that new
 * collection, attaches it with SetObserver, and returns the collection. Only the non-generic
 * overload also passes the source's Id.
 */
using System.Linq;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using Selsatia.Sollemex.Core.Interfaces;
using Selsatia.Sollemex.Core.Interfaces.Model;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Core.Interfaces.ViewModel;

namespace Selsatia.Sollemex.Core.Channels.ViewModels
{
  public class ChannelViewViewModelCollectionFactory : IChannelViewViewModelCollectionFactory
  {
    private readonly IGenericFactory context;

    public ChannelViewViewModelCollectionFactory(IGenericFactory context)
    {
      this.context = context;
    }

    public IChannelViewViewModelCollection Create(IServiceObjectReadOnlyCollection channelModelCollection)
    {
      // OfType keeps only IChannelView items, so other service objects in the source get no view
      // model.
      var viewModelCollection = this.context.Create<IChannelViewViewModelCollection>(
        new Autofac.TypedParameter(typeof(System.Collections.Generic.IEnumerable<IChannelView>), channelModelCollection.OfType<IChannelView>()),
        new Autofac.TypedParameter(typeof(IIdObject), channelModelCollection.Id));
      // The observer can only be created once the collection exists, because the collection is its
      // ICollection target.
      viewModelCollection.SetObserver(this.context.Create <Universal.Interfaces.Helper.ICollectionObserver<IChannelView,IChannelViewViewModel>>(
        new Autofac.TypedParameter(typeof(System.Collections.Specialized.INotifyCollectionChanged), channelModelCollection),
        new Autofac.TypedParameter(typeof(System.Collections.Generic.ICollection<IChannelViewViewModel>), viewModelCollection)));

      return viewModelCollection;
    }

    /// <summary>
    /// Same wiring for any view-model type, but without the Id parameter.
    /// </summary>
    public Universal.Interfaces.ViewModels.IViewModelCollection<TViewModel> Create<TViewModel>(IServiceObjectReadOnlyCollection channelModelCollection) where TViewModel : Universal.Interfaces.ViewModels.IViewModel
    {
      var viewModelCollection = this.context.Create<Universal.Interfaces.ViewModels.IViewModelCollection<TViewModel>>(
        new Autofac.TypedParameter(typeof(System.Collections.Generic.IEnumerable<IChannelView>), channelModelCollection.OfType<IChannelView>()));
      viewModelCollection.SetObserver(this.context.Create<Universal.Interfaces.Helper.ICollectionObserver<IChannelView, TViewModel>>(
        new Autofac.TypedParameter(typeof(System.Collections.Specialized.INotifyCollectionChanged), channelModelCollection),
        new Autofac.TypedParameter(typeof(System.Collections.Generic.ICollection<TViewModel>), viewModelCollection)));
      return viewModelCollection;
    }
  }
}
