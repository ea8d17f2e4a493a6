/*
 * Reads three string parameters of the DTController parameter set from a parameter host: the
 * function URN and the sensor and actuator channel classifications. The static filter array names
 * exactly these three entries, each typed as a string model, and is handed to the base
 * investigator's constructor. Each getter then calls the base EvaluateParameter with the same set
 * and parameter constants, so a filter entry and its getter have to change together.
 */
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Services;

namespace Selsatia.Sollemex.Modules.SyriTro.Services
{
    // As long as we do not need additional functionality for DualTec, the class is fine to function as the parameter investigator for any custom classification.
    public class ChannelConnectorParameterInvestigator : ParameterContextInvestigator, IChannelConnectorParameterInvestigator
    {
        private const string DualTecParameterSet = "DTController";
        private const string DualTecFunctionUrn = "DualTecFunctionUrn";
        private const string DualTecSensorClassification = "SensorChannelClassification";
        private const string DualTecActuatorClassification = "ActuatorChannelClassification";

        /// <summary>
        /// Static and shared by all instances; every entry must use the same set and name constants
        /// as a getter below, or that getter asks for a parameter no filter describes.
        /// </summary>
        private static readonly IParameterContextFilter[] ParameterFilters = new IParameterContextFilter[]
        {
            new ParameterContextFilter(DualTecParameterSet, DualTecFunctionUrn, typeof(IParameterStringModel)),
            new ParameterContextFilter(DualTecParameterSet, DualTecSensorClassification, typeof(IParameterStringModel)),
            new ParameterContextFilter(DualTecParameterSet, DualTecActuatorClassification, typeof(IParameterStringModel)),
        };

        public ChannelConnectorParameterInvestigator(IParameterUsageEvaluator parameterUsageEvaluator, IParameterSetModelCreator parameterSetModelCreator, IParameterModelCreator parameterModelCreator)
            : base(parameterUsageEvaluator, parameterSetModelCreator, parameterModelCreator, ParameterFilters)
        {
        }

        public IParameterStringModel GetFunctionUrn(IParameterHostBaseModel hostModel)
        {
            // Returns the base lookup result unchanged, null included; the Obvobex investigator in
            // this namespace treats such a null as a missing parameter.
            return this.EvaluateParameter<IParameterStringModel>(hostModel, DualTecParameterSet, DualTecFunctionUrn);
        }

        public IParameterStringModel GetSensorClassification(IParameterHostBaseModel hostModel)
        {
            // Same set as the other getters, so all three values come from one DTController set on
            // the host.
            return this.EvaluateParameter<IParameterStringModel>(hostModel, DualTecParameterSet, DualTecSensorClassification);
        }

        public IParameterStringModel GetActuatorClassification(IParameterHostBaseModel hostModel)
        {
            return this.EvaluateParameter<IParameterStringModel>(hostModel, DualTecParameterSet, DualTecActuatorClassification);
        }
    }
}
