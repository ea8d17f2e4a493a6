using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Modules.Visualization.Contracts.Service
{
    /// <summary>
    /// Wires an entity to the first free channel of its channel type on a device (implemented by the visualization module's EntityAutoWireChannelService).
    /// </summary>
    public interface IEntityAutoWireChannelService
    {
        IAutoWireResult AutowireWithChannel<TEntity>(string channelTypeUrn, TEntity entity, IIdObject deviceId, IRepository repository) where TEntity : class, IServiceObject;

        void SyncEntityName(INamedEntity source, IEntityModel target, IRepository repository);
    }

    /// <summary>
    /// The outcome of an auto-wiring: whether a channel was found and which.
    /// </summary>
    public interface IAutoWireResult
    {
        bool Success { get; }

        IChannelModel Channel { get; }
    }
}
