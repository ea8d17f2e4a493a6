/*
 * Reuses the sensor-representation lookup of its base class, but hands the base constructor a
 * filter that names only the parameter set and key, leaving out the bool model type.
 */
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Services;

namespace Selsatia.Sollemex.Modules.SyriTro.Services
{
  public class ObvobexSensorVisualizationParameterReadOnlyInvestigator : ObvobexSensorVisualizationParameterInvestigator, IObvobexSensorVisualizationParameterReadOnlyInvestigator
  {
    /// <summary>
    /// Hides the base class's static field of the same name; this one is what reaches the base
    /// constructor.
    /// </summary>
    static readonly IParameterContextFilter[] ParameterFilters =
    {
        new ParameterContextFilter(ObvobexParameterSet, ObvobexIsSensorRepresentation)
      };

    public ObvobexSensorVisualizationParameterReadOnlyInvestigator(
      IParameterUsageEvaluator parameterUsageEvaluator,
      IParameterSetModelCreator parameterSetModelCreator,
      IParameterModelCreator parameterModelCreator)
      : base(parameterUsageEvaluator, parameterSetModelCreator, parameterModelCreator, ParameterFilters)
    { }
  }
}
