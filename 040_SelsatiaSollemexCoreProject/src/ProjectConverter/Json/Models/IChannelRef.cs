using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Json.Models
{
    /// <summary>
    /// Represents the ChannelRef object which is a part of a component.
    /// </summary>
    public interface IChannelRef
    {
        /// <summary>
        /// Gets the id of the channelRef.
        /// </summary>
        int? Id { get; }

        /// <summary>
        /// Gets the reference id of the channelRef.
        /// </summary>
        int? RefId { get; }

        /// <summary>
        /// Gets the parameters of the channelRef.
        /// </summary>
        IEnumerable<IParameter> Parameters { get; } 
    }
}
