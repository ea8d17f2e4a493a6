/*
 * Looks up a boolean parameter in a host's parameter sets by handing the set name and key to the
 * inherited EvaluateParameter. The filter list passed to the base constructor names the set, the
 * key and the bool model type. The protected constructor lets a derived class supply its own
 * filters while keeping GetIsSensorRepresentation and the shared constants.
 */
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Services;

namespace Selsatia.Sollemex.Modules.SyriTro.Services
{
  /// <summary>
  /// Resolves the boolean isSensorRepresentation parameter from the OBVOBEX parameter set of a host.
  /// </summary>
  public class ObvobexSensorVisualizationParameterInvestigator : ParameterContextInvestigator, IObvobexSensorVisualizationParameterInvestigator
  {
    /// <summary>
    /// Protected so that the read-only subclass builds its filter from the same set name and key.
    /// </summary>
    protected const string ObvobexParameterSet = "OBVOBEX";
    protected const string ObvobexIsSensorRepresentation = "isSensorRepresentation";
    /// <summary>
    /// Static, so every instance shares it; unlike the subclass filter, it also gives the expected
    /// model type.
    /// </summary>
    static readonly IParameterContextFilter[] ParameterFilters =
    {
        new ParameterContextFilter(ObvobexParameterSet, ObvobexIsSensorRepresentation, typeof(IParameterBoolModel))
      };

    public ObvobexSensorVisualizationParameterInvestigator(
      IParameterUsageEvaluator parameterUsageEvaluator,
      IParameterSetModelCreator parameterSetModelCreator,
      IParameterModelCreator parameterModelCreator)
      : this(parameterUsageEvaluator, parameterSetModelCreator, parameterModelCreator, ParameterFilters) { }

    /// <summary>
    /// Only entry point for other filter lists; the public constructor calls it with
    /// ParameterFilters.
    /// </summary>
    protected ObvobexSensorVisualizationParameterInvestigator(
      IParameterUsageEvaluator parameterUsageEvaluator,
      IParameterSetModelCreator parameterSetModelCreator,
      IParameterModelCreator parameterModelCreator,
      IParameterContextFilter[] parameterFilters) : base(
      parameterUsageEvaluator,
      parameterSetModelCreator,
      parameterModelCreator,
      parameterFilters) { }

    public IParameterBoolModel GetIsSensorRepresentation(IParameterHostBaseModel hostModel)
    {
      // The result is typed as a bool model; callers must read its Value themselves.
      return EvaluateParameter<IParameterBoolModel>(hostModel, ObvobexParameterSet, ObvobexIsSensorRepresentation);
    }
  }
}
