using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Services;

namespace Selsatia.Sollemex.Modules.SyriTro.Contracts.Services
{
    /// <summary>
    /// Resolves the boolean isSensorRepresentation parameter from the OBVOBEX parameter set of a host.
    /// </summary>
    public interface IObvobexSensorVisualizationParameterInvestigator
    {
        IParameterBoolModel GetIsSensorRepresentation(IParameterHostBaseModel hostModel);
    }
}
