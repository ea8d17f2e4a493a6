using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Channels
{
    /// <summary>
    /// The project's channels that match a predicate, kept up to date while devices come and go.
    /// </summary>
    public interface IObservableChannelCollectionByPredicate : IObservableCollection<IChannelModel>
    {
    }
}
