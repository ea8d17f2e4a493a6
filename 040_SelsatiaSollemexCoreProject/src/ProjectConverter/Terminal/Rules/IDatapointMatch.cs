namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Terminal.Rules
{
    /// <summary>
    /// Describes a class containing information about matching datapoint.
    /// </summary>
    public interface IDatapointMatch
    {
        /// <summary>
        /// Gets the read index.
        /// </summary>
        int ReadIndex { get; }

        /// <summary>
        /// Gets the write index.
        /// </summary>
        int WriteIndex { get; }

        /// <summary>
        /// Gets the name resource id.
        /// </summary>
        string NameResource { get; }

        /// <summary>
        /// Gets the datapoint type urn.
        /// </summary>
        string TypeUrn { get; }

        /// <summary>
        /// Gets the address suffix of a read datapoint.
        /// </summary>
        string ReadSuffix { get; }

        /// <summary>
        /// Gets the address suffix of a write datapoint.
        /// </summary>
        string WriteSuffix { get; }
    }
}
