using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Json.Models
{
    /// <summary>
    /// Represents a sub component of a component.
    /// </summary>
    public interface ISubComponent
    {
        /// <summary>
        /// Gets the id of the sub component.
        /// </summary>
        int? Id { get; }

        /// <summary>
        /// Gets the type urn of the sub component.
        /// </summary>
        string TypeUrn { get; }

        /// <summary>
        /// Gets the parmeters of the sub component.
        /// </summary>
        IEnumerable<IParameter> Parmeters { get; }

        /// <summary>
        /// Gets the channels of the sub component.
        /// </summary>
        IEnumerable<IChannel> Channels { get; }

        /// <summary>
        /// Gets the channel refs of the sub component.
        /// </summary>
        IEnumerable<IChannelRef> ChannelRefs { get; }

        /// <summary>
        /// Gets all references ids which belong to this sub component.
        /// </summary>
        IEnumerable<int> RefIds { get; }

     
    }
}
