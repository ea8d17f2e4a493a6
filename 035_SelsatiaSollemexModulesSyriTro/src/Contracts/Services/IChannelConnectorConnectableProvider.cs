using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Modules.SyriTro.Contracts.Services
{
    /// <summary>
    /// Finds the channel mapping whose feature type matches the feature that provides a channel,
    /// using the feature definitions of the device's package.
    /// </summary>
    public interface IChannelConnectorConnectableProvider
    {
        IChannelMappingModel GetRelatedChannelMapping(IChannelConnectorConnectable connectable, IRepository repository, string selectedOperationId = null);
        IEnumerable<IChannelMappingModel> GetUnconnectableChannelConnectors(IEnumerable<IChannelMappingModel> allChannelMappings, IRepository repository, string selectedOperationId = null);
    }
}
