/*
 * Exposes a channel, its candidate channel entries, the selected entry and a command to switch
 * channel, all sharing one channel type.
 */
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces;

public interface IAvailableChannels<out TChannel>
    where TChannel : class, IChannelModel
{
    TChannel Model { get; }

    IObservableCollection<IAvailableChannelViewModel<TChannel>> Channels { get; }

    IAvailableChannelViewModel<TChannel> SelectedChannel { get; }

    ICommand ChangeChannelCommand { get; }
}
