namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Terminal.Rules
{
    using System.Collections.Generic;

    /// <summary>
    /// Describes a class containing information about matches for a terminal function type.
    /// </summary>
    public interface IFunctionMatch
    {
        /// <summary>
        /// Gets the id.
        /// </summary>
        int Id { get; }

        /// <summary>
        /// Gets the matching functrion urn.
        /// </summary>
        string FunctionUrn { get; }

        /// <summary>
        /// Gets the matching channel urn.
        /// </summary>
        string ChannelUrn { get; }

        /// <summary>
        /// Gets the icon identifier.
        /// </summary>
        int IconId { get; }

        /// <summary>
        /// Gets the datapoint mapping.
        /// </summary>
        IEnumerable<IDatapointMatch> Datapoints { get; }
    }
}
