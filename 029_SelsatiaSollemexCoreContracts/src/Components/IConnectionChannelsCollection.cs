using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.Contracts.Components
{
    /// <summary>
    /// The channels and channel references a component can be connected to.
    /// </summary>
    public interface IConnectionChannelsCollection : IObservableCollection<IChannelSimpleModel>
    {
    }
}
