using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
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

        IEnumerable<IDualTecChannelInformation> GetActuatorInformation(params IChannelConnectorConnectable[] connectables);

        IDualTecChannelInformation GetActuatorInformation(IChannelConnectorConnectable connectable);

        IEnumerable<IDualTecChannelInformation> GetSensorInformation(params IChannelConnectorConnectable[] connectables);

        IDualTecChannelInformation GetSensorInformation(IChannelConnectorConnectable connectable);

        IEnumerable<IPackageDualTecMapping> GetActuatorMappings(params IChannelConnectorConnectable[] connectables);

        IEnumerable<IPackageDualTecMapping> GetActuatorMappings(IChannelConnectorConnectable connectable);

        IEnumerable<IPackageDualTecMapping> GetSensorMappings(params IChannelConnectorConnectable[] connectables);

        /// <summary>
        /// The mappings of the sensor's package that an actuator channel of the connectable can take part in.
        /// </summary>
        IEnumerable<IPackageDualTecMapping> GetPossibleActuatorMappings(ISlotConnectableChannel connectable, IChannelConnectorConnectable sensor, IRepository repository);

        bool IsSensor(IChannelConnectorConnectable connectable);

        bool IsActuator(IDualTecChannelInformation channelInformation);

        bool IsSensor(IDualTecChannelInformation channelInformation);
    }
}
