using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Services;

namespace Selsatia.Sollemex.Modules.SyriTro.Services
{
    /// <summary>
    /// Same lookup as the base investigator but with a filter that has no parameter model type,
    /// while the OBVOBEX set and connectionType name stay shared.
    /// </summary>
    public class ObvobexChannelMappingParameterReadOnlyInvestigator : ObvobexChannelMappingParameterInvestigator, IObvobexChannelMappingParameterReadOnlyInvestigator
    {
        private static readonly IParameterContextFilter[] ParameterFilters = new IParameterContextFilter[]
        {
            new ParameterContextFilter(ObvobexParameterSet, ObvobexChannelMappingConnectionType),
        };

        public ObvobexChannelMappingParameterReadOnlyInvestigator(IParameterUsageEvaluator parameterUsageEvaluator, IParameterSetModelCreator parameterSetModelCreator, IParameterModelCreator parameterModelCreator)
            : base(parameterUsageEvaluator, parameterSetModelCreator, parameterModelCreator, ParameterFilters)
        {
        }
    }
}
