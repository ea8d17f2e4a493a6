using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Mapping;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Models;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Services;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Types;
using log4net;

namespace Selsatia.Sollemex.Modules.SyriTro.Contracts.Services
{
    /// <summary>
    /// Contract of ChannelConnectorOperationsService.
    /// </summary>
    public interface IChannelConnectorOperationsService
    {
        IChannelConnector Create(IRepository repository, IMappingInformation mapping, params IChannelConnectorConnectable[] channels);
        void Connect(IRepository repository, IChannelConnector existingConnector, params IChannelConnectorConnectable[] connectives);
        void Disconnect(IRepository repository, IChannelConnector existingConnector, params IChannelConnectorConnectable[] connectives);
        IEnumerable<IChannelConnector> GetAllChannelConnectors(IRepository repository);
        IEnumerable<IChannelConnector> GetChannelConnectors(IRepository repository, params IChannelConnectorConnectable[] connectives);
        IChannelConnector GetConnectorWithMatchingActuators(IRepository repository, IMappingInformation mapping, params IChannelConnectorConnectable[] neededActuators);
        IChannelConnector GetConnectorWithMatchingSensors(IRepository repository, IMappingInformation mapping, params IChannelConnectorConnectable[] neededSensors);
        IEnumerable<IChannelConnectorConnectable> GetActuatorChannels(IRepository repository, IChannelConnector channelConnector);
        IEnumerable<IChannelConnectorConnectable> GetSensorChannels(IRepository repository, IChannelConnector channelConnector);
        DualTecChannelClassification GetSensorClassification(IChannelConnector connector);
        DualTecChannelClassification GetActuatorClassification(IChannelConnector connector);
        DualTecChannelClassification GetSensorClassification(IRepository repository, IChannelConnectorConnectable sensor);
        DualTecChannelClassification GetActuatorClassification(IRepository repository, IChannelConnectorConnectable sensor);
    }
}
