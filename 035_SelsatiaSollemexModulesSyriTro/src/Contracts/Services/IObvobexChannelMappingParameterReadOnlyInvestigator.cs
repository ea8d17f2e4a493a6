using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Services;

namespace Selsatia.Sollemex.Modules.SyriTro.Contracts.Services
{
    /// <summary>
    /// Same lookup as the base investigator but with a filter that has no parameter model type,
    /// while the OBVOBEX set and connectionType name stay shared.
    /// </summary>
    public interface IObvobexChannelMappingParameterReadOnlyInvestigator
    {

    }
}
