/*
 * Dependency entry for one application type, listing the project types offered for creation and
 * those offered for selection.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;
using System.Collections.Generic;
namespace Selsatia.Sollemex.Core.ProjectScope
{
    public interface ISystemDependencyApplicationEntry
    {
        ApplicationType Application { get; }

        IEnumerable<ProjectType> ProjectTypesForCreation { get; }

        IEnumerable<ProjectType> ProjectTypesForSelection { get; }
    }
}
