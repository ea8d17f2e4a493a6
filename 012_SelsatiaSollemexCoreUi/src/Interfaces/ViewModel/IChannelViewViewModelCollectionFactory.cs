/*
 * Factory contract for channel view view model collections, built on the generic factory that maps
 * channel view models to channel view view models. It adds a Create that returns the typed
 * IChannelViewViewModelCollection from a read-only service object collection. It also adds a
 * generic Create that yields a collection of any view model type from the same kind of input.
 */
using Autofac;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Device.ViewModel;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Core.Project;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.ViewModel
{
    using Selsatia.Sollemex.Core.Contracts;
    public interface IChannelViewViewModelCollectionFactory : IViewModelCollectionFactory<IChannelViewModel, IChannelViewViewModel>
    {
        IChannelViewViewModelCollection Create(IServiceObjectReadOnlyCollection channelModels);

        IViewModelCollection<TViewModel> Create<TViewModel>(IServiceObjectReadOnlyCollection channelModels) 
                                                    where TViewModel : IViewModel;
    }
}
