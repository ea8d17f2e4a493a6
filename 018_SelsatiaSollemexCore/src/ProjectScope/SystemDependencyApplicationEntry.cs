using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;

namespace Selsatia.Sollemex.Core.ProjectScope
{
    /// <summary>
    /// Defines allowed values and defaults for a specific application in a system.
    /// </summary>
    public class SystemDependencyApplicationEntry : ISystemDependencyApplicationEntry
    {
        /// <summary>
        /// Creates a new instance of the <see cref="SystemDependencyApplicationEntry"/> class.
        /// </summary>
        /// <param name="applicationType">The application type.</param>
        /// <param name="creationTypes">The default project type for creation.</param>
        /// <param name="selectionTypes">The default project type for selection.</param>
        public SystemDependencyApplicationEntry(ApplicationType applicationType, IEnumerable<ProjectType> creationTypes, IEnumerable<ProjectType> selectionTypes)
        {
            // The sequences are stored as given without copying. A lazy or mutable source is
            // re-read on every enumeration.
            Application = applicationType;
            // Project types this application may create within its system entry.
            ProjectTypesForCreation = creationTypes;
            // Project types this application may select. They are kept apart from the creation
            // types, so the two lists can differ.
            ProjectTypesForSelection = selectionTypes;
        }
        /// <inheritdoc />
        public ApplicationType Application { get; }
        /// <inheritdoc />
        public IEnumerable<ProjectType> ProjectTypesForCreation { get; }
        /// <inheritdoc />
        public IEnumerable<ProjectType> ProjectTypesForSelection { get; }
    }
}
