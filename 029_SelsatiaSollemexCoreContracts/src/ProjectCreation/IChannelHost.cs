using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Contracts.ProjectCreation
{
    /// <summary>
    /// Defines the channels that where linked to the entity.
    /// </summary>
    public interface IChannelHost
    {
        /// <summary>
        /// Gets the channels that where linked to the entity.
        /// </summary>
        /// <value>
        /// The channels.
        /// </value>
        IEnumerable<IChannel> Channels { get; }
    }
}
