using System;

namespace Selsatia.Sollemex.Core.Contracts.Projects
{
    /// <summary>
    /// Defines the project model version.
    /// </summary>
    public class ProjectModelVersion : IProjectVersion
    {
        /// <inheritDoc />
        public Version Version { get; set; }

        /// <inheritDoc />
        public Version DataModelVersion { get; set; }
    }
}
