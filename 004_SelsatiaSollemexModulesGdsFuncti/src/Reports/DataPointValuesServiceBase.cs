using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Reports
{
    /// <summary>
    /// Base class for datapoint value services.
    /// </summary>
    public class DataPointValuesServiceBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DataPointValuesServiceBase"/> class.
        /// </summary>
        /// <param name="fullQualifiedNameFactory">The full qualified name service.</param>
        /// <param name="definitionsNameProvider">The definitions name provider.</param>
        public DataPointValuesServiceBase(IFullQualifiedNameFactory fullQualifiedNameFactory, IDefinitionsNameProvider definitionsNameProvider)
        {
            this.fullQualifiedNameFactory = fullQualifiedNameFactory;
            this.definitionsNameProvider = definitionsNameProvider;
        }

        private readonly IFullQualifiedNameFactory fullQualifiedNameFactory;
        private readonly IDefinitionsNameProvider definitionsNameProvider;

        /// <summary>
        /// Gets the localized full qualified name.
        /// </summary>
        /// <param name="dataPointModel">The data point model.</param>
        /// <returns>The localized full qualified name.</returns>
        protected string GetLocalizedFullQualifiedName(IDataPointModel dataPointModel)
        {
            // Stays null unless the factory invokes the update callback, which triggers the
            // fallbacks in the return.
            string newProperty = null;

            if (dataPointModel != null)
            {
                // Sub-device models are left out of the generated qualified name.
                fullQualifiedNameFactory.StartOn(dataPointModel)
                    .OnUpdateSetProperty(txt => newProperty = txt)
                    .Skip(model => model is ISubDeviceModel)
                    .Create();
            }

            // Falls back to the entity name, then to an empty string, so callers always get a
            // non-null result.
            return newProperty ?? dataPointModel?.EntityName ?? string.Empty;
        }

        /// <summary>
        /// Get the localized valuetype.
        /// </summary>
        /// <param name="dataPointModel">Contains the datapoint model.</param>
        /// <returns>The builded valuetype value.</returns>
        protected string GetLocalizedValueType(IDataPointModel dataPointModel)
        {
            if (dataPointModel != null)
            {
                // Blocks synchronously on the async lookup; when it yields null, the text is taken
                // from the URN itself instead.
                return this.definitionsNameProvider.GetLocalizedValueTypeNameAsync(dataPointModel.ValueTypeUrn, dataPointModel).Result
                    ?? this.definitionsNameProvider.ExtractTextFromUrn(dataPointModel.ValueTypeUrn);
            }

            // A null model gives an empty string rather than null.
            return string.Empty;
        }
    }
}
