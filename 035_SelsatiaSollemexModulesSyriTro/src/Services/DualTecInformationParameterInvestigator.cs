/*
 * Reads the channel URN and the style URN of the DTController parameter set from a parameter host,
 * each as a string model from the base EvaluateParameter lookup. The two filters handed to the
 * base constructor name the same set and parameter names the getters use, so they must be kept in
 * step.
 */
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Services;

namespace Selsatia.Sollemex.Modules.SyriTro.Services
{
    public class DualTecInformationParameterInvestigator : ParameterContextInvestigator, IDualTecInformationParameterInvestigator
    {
        private const string DualTecParameterSet = "DTController";
        private const string DualTecParameterChannelUrn = "ChannelUrn";
        private const string DualTecParameterStyleUrn = "StyleUrn";

        /// <summary>
        /// Unlike the channel connector filters, these give no model type, while the getters still
        /// request IParameterStringModel.
        /// </summary>
        private static readonly IParameterContextFilter[] ParameterFilters = new IParameterContextFilter[]
        {
            new ParameterContextFilter(DualTecParameterSet, DualTecParameterChannelUrn),
            new ParameterContextFilter(DualTecParameterSet, DualTecParameterStyleUrn),
        };

        public DualTecInformationParameterInvestigator(IParameterUsageEvaluator parameterUsageEvaluator, IParameterSetModelCreator parameterSetModelCreator, IParameterModelCreator parameterModelCreator)
            : base(parameterUsageEvaluator, parameterSetModelCreator, parameterModelCreator, ParameterFilters)
        {
        }

        public IParameterStringModel GetChannelUrn(IParameterHostBaseModel hostModel)
        {
            // The base lookup result is returned unchanged, so callers must expect null.
            return this.EvaluateParameter<IParameterStringModel>(hostModel, DualTecParameterSet, DualTecParameterChannelUrn);
        }

        public IParameterStringModel GetStyleUrn(IParameterHostBaseModel hostModel)
        {
            return this.EvaluateParameter<IParameterStringModel>(hostModel, DualTecParameterSet, DualTecParameterStyleUrn);
        }
    }
}
