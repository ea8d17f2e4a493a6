using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Mapping;

namespace Selsatia.Sollemex.Modules.SyriTro.Contracts.Services
{
    /// <summary>
    /// Tells how a channel takes part in DualTec mappings (as sensor or actuator).
    /// </summary>
    public interface IDualTecInformationService
    {
        IEnumerable<IPackageDualTecMapping> GetSensorMappings(IChannelConnectorConnectable connectable);

        bool IsActuator(IChannelConnectorConnectable connectable);
    }
}
