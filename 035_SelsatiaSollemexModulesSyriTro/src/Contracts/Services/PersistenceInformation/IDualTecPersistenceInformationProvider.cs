using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using log4net;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Mapping;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Services.PersistenceInformation;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Types;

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
