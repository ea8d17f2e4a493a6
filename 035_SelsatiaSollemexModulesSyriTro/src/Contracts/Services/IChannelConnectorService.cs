using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Mapping;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Models;

namespace Selsatia.Sollemex.Modules.SyriTro.Contracts.Services
{
    /// <summary>
    /// Hands a link between sensor and actuator channels to the first operation that matches the
    /// mapping.
    /// </summary>
    public interface IChannelConnectorService
    {
        IChannelConnector Connect(IChannelModel sensor, IPackageDualTecMapping mapping, IRepository repository, params IChannelConnectorConnectable[] actuators);
        void Disconnect(IChannelModel sensor, IPackageDualTecMapping mapping, IRepository repository, params IChannelConnectorConnectable[] actuators);
    }
}
