using Selsatia.Sollemex.Core.Contracts.Parameter;

namespace Selsatia.Sollemex.Modules.SyriTro.Contracts.Services
{
    /// <summary>
    /// Reads the parameters of a channel connector.
    /// </summary>
    public interface IChannelConnectorParameterInvestigator
    {
        IParameterStringModel GetFunctionUrn(IParameterHostBaseModel hostModel);
        IParameterStringModel GetSensorClassification(IParameterHostBaseModel hostModel);
        IParameterStringModel GetActuatorClassification(IParameterHostBaseModel hostModel);
    }
}
