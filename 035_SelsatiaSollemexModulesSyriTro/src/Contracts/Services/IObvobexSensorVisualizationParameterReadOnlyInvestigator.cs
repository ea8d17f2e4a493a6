using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Services;

namespace Selsatia.Sollemex.Modules.SyriTro.Contracts.Services
{
    /// <summary>
    /// Same lookup as its base but with filters that name only the set and key, without the boolean
    /// type.
    /// </summary>
    public interface IObvobexSensorVisualizationParameterReadOnlyInvestigator
    {

    }
}
