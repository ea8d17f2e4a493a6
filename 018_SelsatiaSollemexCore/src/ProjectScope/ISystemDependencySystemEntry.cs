/*
 * Dependency entry for one system type, holding its application entries and its own project types
 * for creation and for selection.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;
using System.Collections.Generic;
namespace Selsatia.Sollemex.Core.ProjectScope
{
    public interface ISystemDependencySystemEntry
    {
        SystemTypeEnum System { get; }

        IEnumerable<ISystemDependencyApplicationEntry> Applications { get; }

        IEnumerable<ProjectType> ProjectTypesForCreation { get; }

        IEnumerable<ProjectType> ProjectTypesForSelection { get; }
    }
}
