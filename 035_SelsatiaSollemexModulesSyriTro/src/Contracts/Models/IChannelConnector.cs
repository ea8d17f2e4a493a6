using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Parameter;

namespace Selsatia.Sollemex.Modules.SyriTro.Contracts.Models
{
    /// <summary>
    /// Connector entity grouping actuator and sensor channels; its function is kept in its parameter sets.
    /// </summary>
    public interface IChannelConnector : IParameterSetsHostModel, IGdsObject
    {
        IParameterModel GetParameterSetParameter(string parameterSetKey, string parameterId);
    }
}
