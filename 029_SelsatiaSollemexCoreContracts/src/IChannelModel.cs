using Selsatia.Sollemex.Core.Contracts.DataPoints;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;

namespace Selsatia.Sollemex.Core.Contracts
{
    /// <summary>
    /// Defines a generic model which can be used as channel in a <see cref="IComponentModel"/>. The mentioned component contains a collection of <see cref="IChannelModel"/>.
    /// </summary>
    public interface IChannelModel : IChannelSimpleModel, IOrderedModel, IGenericParameterHostModel, IParameterHostBaseModel, IParameterSetsHostModel, ISlotRelatedModel, IVisualizationElementHostModel, IChannelConnectorConnectable
    {
        /// <summary>
        /// Gets the collection of <see cref="IDataPointModel"/>, which represents the input data points of that channel.
        /// </summary>
        IDeferredEventingObservableCollection<IDataPointReferenceWithValue> InputDataPoints { get; }

        /// <summary>
        /// Gets the collection of <see cref="IDataPointModel"/>, which represents the output data points of that channel.
        /// </summary>
        IDeferredEventingObservableCollection<IDataPointReferenceWithValue> OutputDataPoints { get; }

        /// <summary>
        /// Contains everything that needs to be configured. e.g. Parameters, DataPoint configurations.
        /// </summary>
        XElement Configuration { get; set; }

        /// <summary>
        /// Numeric identifiers and field handling data of the channel, next to the urn-based
        /// identity it inherits.
        /// </summary>
        int ObjectId { get; set; }
        int Index { get; set; }
        string FieldType { get; set; }
        string FieldHandlerName { get; set; }
    }
}
