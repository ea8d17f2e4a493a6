using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Json.Models
{
    /// <summary>
    /// Represents an component within a device. (See ETS structure).
    /// </summary>
    public interface IComponent
    {
        /// <summary>
        /// Gets the id of the component.
        /// </summary>
        int? Id { get; }

        /// <summary>
        /// Gets the type urn of the component. 
        /// </summary>
        string TypeUrn { get; }

        /// <summary>
        /// Gets the parameters of the component.
        /// </summary>
        IEnumerable<IParameter> Parmeters { get; }

        /// <summary>
        /// Gets the channels of the component.
        /// </summary>
        IEnumerable<IChannel> Channels { get; }

        /// <summary>
        /// Gets the channel refs of the component.
        /// </summary>
        IEnumerable<IChannelRef> ChannelRefs { get; }

        /// <summary>
        /// Gets the expected channel refs of the component
        /// </summary>
        IEnumerable<IExpectedChannelRef> ExpectedChannelRefs { get; }

        /// <summary>
        /// Gets the sub-components of the component.
        /// </summary>
        IEnumerable<ISubComponent> SubComponents { get; }

        /// <summary>
        /// Gets all references ids which belong to this component.
        /// </summary>
        IEnumerable<int> RefIds { get; }
    }
}
