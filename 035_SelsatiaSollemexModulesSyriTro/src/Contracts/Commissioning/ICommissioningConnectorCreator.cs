using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Commissioning;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Mapping;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Services;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Logging;

namespace Selsatia.Sollemex.Modules.SyriTro.Contracts.Commissioning
{
    /// <summary>
    /// Contract of CommissioningConnectorCreator.
    /// </summary>
    public interface ICommissioningConnectorCreator
    {
        IEnumerable<string> CreateConnectors(IRepository repository);
    }
}
