using Selsatia.Sollemex.Core.Contracts.Parameter;

namespace Selsatia.Sollemex.Modules.SyriTro.Contracts.Services
{
    /// <summary>
    /// Reads and writes the OBVOBEX channel mapping connection type, stored as a string parameter.
    /// </summary>
    public interface IObvobexChannelMappingParameterInvestigator
    {
        ChannelMappingConnectionType GetConnectionType(IParameterHostBaseModel hostModel);
        void SetConnectionType(IParameterHostBaseModel hostModel, ChannelMappingConnectionType connectionType = ChannelMappingConnectionType.Auto);
    }
}
