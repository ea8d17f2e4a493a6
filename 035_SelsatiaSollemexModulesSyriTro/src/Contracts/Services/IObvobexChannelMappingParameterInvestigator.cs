using System;
using System.ComponentModel;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Services;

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
