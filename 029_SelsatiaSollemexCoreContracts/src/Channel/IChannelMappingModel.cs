using Selsatia.Sollemex.Core.Contracts.Parameter;

namespace Selsatia.Sollemex.Core.Contracts.Channel
{
    /// <summary>
    /// Represents the mapping between a PhysicalDevice-Channel and a Channelview.
    /// </summary>
    /// 
    public interface IChannelMappingModel : IParameterSetsHostModel, IGdsObject, IChannelConnectorConnectable, ISlotConnectableChannel
    {   
        /// <summary>
        /// The type of a feature.
        /// </summary>        
        string FeatureTypeUrn { get; set; }

        /// <summary>
        /// The type of a channel represented by its Channelview
        /// </summary>        
        string ChannelTypeUrn { get; set; }

        /// <summary>
        /// Channel mapping type urn
        /// </summary>        
        string MappingTypeUrn { get; set; }
    }
}
