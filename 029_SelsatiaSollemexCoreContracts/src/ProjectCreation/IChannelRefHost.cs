using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Contracts.ProjectCreation
{
    /// <summary>
    /// Defines the channel refs that where linked to the entity.
    /// </summary>
    public interface IChannelRefHost
    {
        /// <summary>
        /// Gets the channel refs that where linked to the entity.
        /// </summary>
        /// <value>
        /// The channel refs.
        /// </value>
        IEnumerable<IChannelRef> ChannelRefs { get; }
    }
}
