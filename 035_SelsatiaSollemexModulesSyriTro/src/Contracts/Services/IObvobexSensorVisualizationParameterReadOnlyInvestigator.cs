namespace Selsatia.Sollemex.Modules.SyriTro.Contracts.Services
{
    /// <summary>
    /// Reads the isSensorRepresentation parameter of a host without requiring its boolean model type.
    /// </summary>
    public interface IObvobexSensorVisualizationParameterReadOnlyInvestigator : IObvobexSensorVisualizationParameterInvestigator
    {

    }
}
