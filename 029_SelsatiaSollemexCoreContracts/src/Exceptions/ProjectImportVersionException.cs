/*
 * Exception that carries the project version object involved and has no message of its own.
 */
using System;
using Selsatia.Sollemex.Core.Contracts.Projects;

namespace Selsatia.Sollemex.Core.Contracts.Exceptions
{
    public class ProjectImportVersionException : Exception
    {
        public ProjectImportVersionException(IProjectVersion projectVersion)
        {
            this.ProjectVersion = projectVersion;
        }

        public IProjectVersion ProjectVersion { get; }
    }
}
