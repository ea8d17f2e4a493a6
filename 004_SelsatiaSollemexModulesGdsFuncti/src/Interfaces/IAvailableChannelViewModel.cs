/*
 * One selectable channel entry. Covariance lets an entry of a derived channel type pass as an
 * entry of its base type.
 */
using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces;

public interface IAvailableChannelViewModel<out TChannel>
    where TChannel : class, IChannelModel
{
    TChannel Model { get; }

    string DisplayName { get; }

    bool Enabled { get; }
}
