using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Contracts.Package
{
    /// <summary>
    /// Definition of a Channel.
    /// Includes UUID, Name, Parameters and List of Datapoints
    /// </summary>
    public interface IChannelDefinition
    {
        /// <summary>
        /// Globally unique Channel URN e.g. urn:gds:channel:<manufacturer>:<function>
        /// </summary>
        string Urn { get; }

        /// <summary>
        /// The name.
        /// </summary>
        string Name { get; }

        /// <summary>  
        /// gets or sets the urn of the channel type.  
        /// </summary>  
        string BaseTypeUrn { get; }

        /// <summary>
        /// The channel default read index.
        /// </summary>
        int DefaultReadIndex { get; }

        /// <summary>
        /// The channel default write index.
        /// </summary>
        int DefaultWriteIndex { get; }

        /// <summary>
        /// List of Parameters.
        /// </summary>
        IEnumerable<IPackageParameterModelBase> Parameter { get; }

        /// <summary>
        /// List of Datapoints.
        /// </summary>
        IEnumerable<IChannelDataPointDefinition> DataPoints { get; }

        /// <summary>
        /// Gets the definition of datapoint by index.
        /// </summary>
        /// <param name="index">The index.</param>
        IChannelDataPointDefinition this[int index] { get; }
    }
}
