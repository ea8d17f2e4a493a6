using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using System;

namespace Selsatia.Sollemex.Core.Contracts.Channel
{
    /// <summary>
    /// Represents a data channel.
    /// </summary>
    public interface IChannelviewModel : IEntityModel, IServiceObject, IGdsObject, ISlotConnectableChannel
    {
        /// <summary>
        /// Identifier of this channel view, next to the channel type and channel urns below.
        /// </summary>
        string Urn { get; set; }
        
        /// <summary>
        /// The id of a channel type definition. Type definitions are stored within GDS device files.
        /// </summary>
        string ChannelTypeId { get; set; }

        /// <summary>
        /// The type of a channel represented by its Channelview
        /// </summary>        
        string ChannelTypeUrn { get; set; }

        /// <summary>
        /// The type of a channel represented by its Channelview
        /// </summary>        
        string ChannelUrn { get; set; }

        /// <summary>
        /// Immutable information about the type of assignment (data-point and/or channel) supported by a channel.
        /// </summary>
        DataAssignmentType AssignmentType { get; set; }

        /// <summary>
        /// Mark the channel is visible for standard user
        /// </summary>
        bool UserRestricted { get; set; }

        /// <summary>
        /// Assignment chosen for this channel, limited to Datapoint or Channel.
        /// </summary>
        DataAssignmentSelection AssignmentSelection { get; set; }

        /// <summary>
        /// Whether the channel supports a timer.
        /// </summary>
        bool SupportsTimer { get; set; }
    }
}
