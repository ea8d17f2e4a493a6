using Selsatia.Sollemex.Core.Contracts.Parameter;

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
