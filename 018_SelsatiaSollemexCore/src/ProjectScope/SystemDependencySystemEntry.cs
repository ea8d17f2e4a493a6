using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;

namespace Selsatia.Sollemex.Core.ProjectScope
{
    /// <summary>
    /// Defines allowed values and defaults for a specific system.
    /// </summary>
    public class SystemDependencySystemEntry : ISystemDependencySystemEntry
    {
        /// <summary>
        /// Creates a new instance of the <see cref="SystemDependencySystemEntry"/> class.
        /// </summary>
        /// <param name="systemType">The system itself.</param>
        /// <param name="creationTypes">The default project type for creation.</param>
        /// <param name="selectionTypes">The default project type for selection.</param>
        /// <param name="applications">The application specific project type defaults and allowed values.</param>
        public SystemDependencySystemEntry(
            SystemTypeEnum systemType,
            IEnumerable<ProjectType> creationTypes,
            IEnumerable<ProjectType> selectionTypes,
            IEnumerable<ISystemDependencyApplicationEntry> applications)
        {
            // This is the per-system layer; each entry in Applications narrows the types for one
            // application within this system.
            System = systemType;
            // The application list is stored by reference, unchecked, and may hold duplicates or
            // be null; lookups decide how those are treated.
            Applications = applications;
            // System-wide creation types, separate from the application-specific ones in
            // Applications.
            ProjectTypesForCreation = creationTypes;
            ProjectTypesForSelection = selectionTypes;
        }
        /// <inheritdoc />
        public SystemTypeEnum System { get; }
        /// <inheritdoc />
        public IEnumerable<ISystemDependencyApplicationEntry> Applications { get; }
        /// <inheritdoc />
        public IEnumerable<ProjectType> ProjectTypesForCreation { get; }
        /// <inheritdoc />
        public IEnumerable<ProjectType> ProjectTypesForSelection { get; }
    }
}
