namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Terminal.Models
{
    using System;

    /// <summary>
    /// Describes the file section of a KNX terminal configuration file header.
    /// </summary>
    public interface IHeaderFile
    {
        /// <summary>
        /// Gets the file version.
        /// </summary>
        string Version { get; }

        /// <summary>
        /// Gets the creation moment.
        /// </summary>
        DateTime? Created { get; }

        /// <summary>
        /// Gets the hash code of the file.
        /// </summary>
        string Hash { get; }
    }
}
