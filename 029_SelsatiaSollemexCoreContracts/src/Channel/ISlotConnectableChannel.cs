using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts.Channel
{
    /// <summary>
    /// A consumer (channel view or channel mapping) that a slot's selected operation can be connected to.
    /// </summary>
    public interface ISlotConnectableChannel : IEntityModel
    {
    }
}
