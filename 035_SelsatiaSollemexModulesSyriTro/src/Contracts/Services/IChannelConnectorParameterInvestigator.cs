using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Services;

namespace Selsatia.Sollemex.Modules.SyriTro.Contracts.Services
{
    /// <summary>
    /// Contract of ChannelConnectorParameterInvestigator.
    /// </summary>
    public interface IChannelConnectorParameterInvestigator
    {
        IParameterStringModel GetFunctionUrn(IParameterHostBaseModel hostModel);
        IParameterStringModel GetSensorClassification(IParameterHostBaseModel hostModel);
        IParameterStringModel GetActuatorClassification(IParameterHostBaseModel hostModel);
    }
}
