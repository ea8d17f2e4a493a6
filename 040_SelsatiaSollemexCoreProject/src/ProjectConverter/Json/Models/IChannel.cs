using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Json.Models
{
    /// <summary>
    /// Represents the channels within a device, or sub device.
    /// </summary>
    public interface IChannel
    {
        /// <summary>
        /// Gets the id of the channel.
        /// </summary>
        int? Id { get; }

        /// <summary>
        /// Gets the type urn of the channel.
        /// </summary>
        string TypeUrn { get; }

        /// <summary>
        /// Gets the parameters of the channel.
        /// </summary>
        IEnumerable<IParameter> Parameters { get; } 
    }
}
