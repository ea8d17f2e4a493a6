using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Modules.SyriTro.Contracts.Commissioning
{
    /// <summary>
    /// Creates the channel connectors of the project's dual-technology connections when commissioning.
    /// </summary>
    public interface ICommissioningConnectorCreator
    {
        IEnumerable<string> CreateConnectors(IRepository repository);
    }
}
