using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Commissioning;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Mapping;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Services;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Types;
using log4net;

namespace Selsatia.Sollemex.Modules.SyriTro.Contracts.Commissioning
{
    /// <summary>
    /// Contract of ChannelMappingConnectionEvaluator.
    /// </summary>
    public interface IConnectionEvaluator
    {
        IEnumerable<IConnectionInformation> CollectConnectionInformation(IRepository repository);
    }
}
