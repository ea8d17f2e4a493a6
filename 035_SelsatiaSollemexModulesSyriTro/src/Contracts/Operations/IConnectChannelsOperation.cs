using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Mapping;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Models;

namespace Selsatia.Sollemex.Modules.SyriTro.Contracts.Operations
{
    /// <summary>
    /// Operation which is used to connect one command to actuators. Based on the given <see cref="IChannelConnectorConnectable"/>
    /// an already existing <see cref="IChannelConnector"/> is reused where possible.
    /// </summary>
    /// <seealso cref="IConnectChannelsOperation" />
    public interface IConnectChannelsOperation
    {
        bool Matches(IPackageDualTecMapping mapping);
        IChannelConnector Connect(IRepository repository, IPackageDualTecMapping mapping, IChannelConnectorConnectable commandSensor, params IChannelConnectorConnectable[] actuators);
        void Disconnect(IRepository repository, IPackageDualTecMapping mapping, IChannelConnectorConnectable commandSensor, params IChannelConnectorConnectable[] actuators);
    }
}
