/*
 * Stores a ChannelMappingConnectionType as the connectionType string parameter of the OBVOBEX set
 * on a parameter host. GetConnectionType reads that string and parses it ignoring case, falling
 * back to Auto when the parameter is missing or the text is not a valid enum value.
 * SetConnectionType writes the enum as text through a type converter and throws when the parameter
 * is absent. The protected constructor lets a derived class pass its own filters while keeping the
 * same set and name constants.
 */
using System;
using System.ComponentModel;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Services;

namespace Selsatia.Sollemex.Modules.SyriTro.Services
{
    /// <summary>
    /// Reads and writes the OBVOBEX channel mapping connection type, stored as a string parameter.
    /// </summary>
    public class ObvobexChannelMappingParameterInvestigator : ParameterContextInvestigator, IObvobexChannelMappingParameterInvestigator
    {
        protected const string ObvobexParameterSet = "OBVOBEX";
        protected const string ObvobexChannelMappingConnectionType = "connectionType";

        /// <summary>
        /// Built once; for an enum the converter writes the member name, which Enum.TryParse in the
        /// getter can read back.
        /// </summary>
        private static readonly TypeConverter ConnectionTypeConverter = TypeDescriptor.GetConverter(typeof(ChannelMappingConnectionType));

        private static readonly IParameterContextFilter[] ParameterFilters = new IParameterContextFilter[]
        {
            new ParameterContextFilter(ObvobexParameterSet, ObvobexChannelMappingConnectionType, typeof(IParameterStringModel)),
        };

        public ObvobexChannelMappingParameterInvestigator(IParameterUsageEvaluator parameterUsageEvaluator, IParameterSetModelCreator parameterSetModelCreator, IParameterModelCreator parameterModelCreator)
            : this(parameterUsageEvaluator, parameterSetModelCreator, parameterModelCreator, ParameterFilters)
        {
        }

        /// <summary>
        /// The public constructor also goes through here with the static string-typed filter;
        /// derived types pass different filters.
        /// </summary>
        protected ObvobexChannelMappingParameterInvestigator(IParameterUsageEvaluator parameterUsageEvaluator, IParameterSetModelCreator parameterSetModelCreator, IParameterModelCreator parameterModelCreator, IParameterContextFilter[] parameterFilters)
            :base(parameterUsageEvaluator, parameterSetModelCreator, parameterModelCreator, parameterFilters)
        {
        }

        public ChannelMappingConnectionType GetConnectionType(IParameterHostBaseModel hostModel)
        {
            var connectionTypeParameterModel = this.EvaluateParameter<IParameterStringModel>(hostModel, ObvobexParameterSet, ObvobexChannelMappingConnectionType);
            // Example: a stored name that differs from a member only in letter case still parses;
            // an empty or unknown string, or a missing parameter, yields Auto. Enum.TryParse also
            // accepts numeric text.
            return connectionTypeParameterModel != null && Enum.TryParse(connectionTypeParameterModel.ValueString, true, out ChannelMappingConnectionType type) ? type : ChannelMappingConnectionType.Auto;
        }

        /// <summary>
        /// Called without a value it writes Auto, the same value the getter falls back to.
        /// </summary>
        public void SetConnectionType(IParameterHostBaseModel hostModel, ChannelMappingConnectionType connectionType = ChannelMappingConnectionType.Auto)
        {
            // Same lookup as the getter; when it yields null nothing is written and the method
            // throws.
            var connectionTypeParameterModel = this.EvaluateParameter<IParameterStringModel>(hostModel, ObvobexParameterSet, ObvobexChannelMappingConnectionType);
            if (connectionTypeParameterModel != null)
            {
                connectionTypeParameterModel.Value = ConnectionTypeConverter.ConvertToString(connectionType);
            }
            else
            {
                throw new ArgumentNullException("The parameter 'connectionType' was not created.");
            }
        }
    }
}
