using Selsatia.Sollemex.ConfigurationServiceClient.Attributes;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Parameter;

namespace Selsatia.Sollemex.Core.Contracts.Components
{
    /// <summary>
    /// Combines a additional channel to a <see cref="IComponentModel"/> or <see cref="ISubComponentModel"/> via a reference.
    /// </summary>
    [ModelServiceInterface(ServiceName = ModelServices.Modeling, ModelName = ModelDescriptions.ChannelRef)]
    public interface IChannelRefModel : 
        IGenericParameterHostModel, 
        INamedEntity, 
        IVisualizationElementHostModel,
        IChannelSimpleModel,
        IParameterSetsHostModel,
        IOrderedModel
    {
        /// <summary>
        /// Urn naming the channel type this reference may point to.
        /// </summary>
        string ReferenceUrn { get; set; }
    }
}
