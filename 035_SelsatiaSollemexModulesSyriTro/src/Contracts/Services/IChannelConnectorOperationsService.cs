using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Mapping;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Models;

namespace Selsatia.Sollemex.Modules.SyriTro.Contracts.Services
{
    /// <summary>
    /// Creates, finds and removes channel connectors and their associations with sensor and actuator channels.
    /// </summary>
    public interface IChannelConnectorOperationsService
    {
        IChannelConnector Create(IRepository repository, IMappingInformation mapping, params IChannelConnectorConnectable[] channels);
        void Connect(IRepository repository, IChannelConnector existingConnector, params IChannelConnectorConnectable[] connectives);
        void Disconnect(IRepository repository, IChannelConnector existingConnector, params IChannelConnectorConnectable[] connectives);
        IEnumerable<IChannelConnector> GetChannelConnectors(IRepository repository, params IChannelConnectorConnectable[] connectives);
        IChannelConnector GetConnectorWithMatchingActuators(IRepository repository, IMappingInformation mapping, params IChannelConnectorConnectable[] neededActuators);
        IChannelConnector GetConnectorWithMatchingSensors(IRepository repository, IMappingInformation mapping, params IChannelConnectorConnectable[] neededSensors);
        IEnumerable<IChannelConnectorConnectable> GetActuatorChannels(IRepository repository, IChannelConnector channelConnector);
        IEnumerable<IChannelConnectorConnectable> GetSensorChannels(IRepository repository, IChannelConnector channelConnector);
    }
}
