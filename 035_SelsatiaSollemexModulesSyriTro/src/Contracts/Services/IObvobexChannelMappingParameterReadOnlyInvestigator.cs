namespace Selsatia.Sollemex.Modules.SyriTro.Contracts.Services
{
    /// <summary>
    /// Reads the OBVOBEX connection type of a channel mapping without requiring its parameter model type.
    /// </summary>
    public interface IObvobexChannelMappingParameterReadOnlyInvestigator : IObvobexChannelMappingParameterInvestigator
    {

    }
}
