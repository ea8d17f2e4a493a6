namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Terminal.Models
{
    using System.Collections.Generic;

    /// <summary>
    /// Describes the configuration of a KNX terminal configuration file.
    /// </summary>
    public interface IConfiguration
    {
        /// <summary>
        /// Gets the header information.
        /// </summary>
        IHeader Header { get; }

        /// <summary>
        /// Gets the collection of top level projects.
        /// </summary>
        IEnumerable<IProject> Projects { get; }
    }
}
