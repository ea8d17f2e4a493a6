using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Mapping;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Modules.SyriTro.Contracts.Services.PersistenceInformation
{
    /// <summary>
    /// Tracks the two-wire mappings per sub-device of the physical devices in the opened project,
    /// and answers channel queries from that set. The collection observer keeps the set in step
    /// with devices being added or removed.
    /// </summary>
    public interface IDualTecPersistenceInformationProvider
    {
        WeakEventListenerCollection WeakEventListenerCollection { get; }
        IDualTecChannelInformation GetConnetableInformation(IChannelConnectorConnectable connectable);
        IDualTecChannelInformation GetActuatorInformation(IChannelConnectorConnectable connectable);
        IEnumerable<IPackageDualTecMapping> GetActuatorMappings(IChannelConnectorConnectable connectable);
        bool IsActuator(IChannelConnectorConnectable connectable);
        IDualTecChannelInformation GetSensorInformation(IChannelConnectorConnectable connectable);
        IEnumerable<IPackageDualTecMapping> GetSensorMappings(IChannelConnectorConnectable connectable);
        bool IsSensor(IChannelConnectorConnectable connectable);
    }
}
