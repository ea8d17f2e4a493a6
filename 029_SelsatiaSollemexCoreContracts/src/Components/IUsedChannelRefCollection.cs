using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.Contracts.Components
{
    /// <summary>
    /// The channel references of the project's components that are in use.
    /// </summary>
    public interface IUsedChannelRefCollection : IObservableCollection<IChannelRefModel>
    {
    }
}
