using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Modules.SyriTro.Contracts.Commissioning
{
    /// <summary>
    /// Works out the sensor-actuator connections that a project's consumers or channel mappings make, for commissioning.
    /// </summary>
    public interface IConnectionEvaluator
    {
        IEnumerable<IConnectionInformation> CollectConnectionInformation(IRepository repository);
    }
}
