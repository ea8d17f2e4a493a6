using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Mapping;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Services;

namespace Selsatia.Sollemex.Modules.SyriTro.Contracts.Mapping
{
    /// <summary>
    /// Exposes the dual-tec values of one connectable channel, reading them on each access rather
    /// than once.
    /// </summary>
    public interface IDualTecChannelInformation
    {
        IChannelConnectorConnectable Connectable { get; }
        string DualTecChannelUrn { get; }
        string DualTecStyleUrn { get; }
        IPackageDualTecMapping[] Mappings { get; }
    }
}
