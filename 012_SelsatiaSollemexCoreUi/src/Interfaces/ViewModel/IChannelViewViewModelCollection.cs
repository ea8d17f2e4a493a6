/*
 * A view model collection typed to channel view view models that adds only an Id property of type
 * IIdObject. All its collection members come from the contracts view model collection interface it
 * extends.
 */
using Autofac;
using Autofac.Core;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Device.ViewModel;
using Selsatia.Sollemex.Core.Project;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using Selsatia.Sollemex.Universal.Interfaces.Helper;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.ViewModel
{
    public interface IChannelViewViewModelCollection : Contracts.IViewModelCollection<IChannelViewViewModel>
    {
        IIdObject Id { get; }

    }
}
