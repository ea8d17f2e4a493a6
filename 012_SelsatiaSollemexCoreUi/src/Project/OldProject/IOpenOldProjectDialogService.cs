/*
 * Answers whether a given project model should be opened, and starts or stops watching for a
 * duplicate of a project. Both watch calls are keyed by the same logical-name string.
 */
using Selsatia.Sollemex.Core.Contracts.Projects;

namespace Selsatia.Sollemex.Core.Ui.Project.OldProject
{
    public interface IOpenOldProjectDialogService
    {
        bool ShouldOpenProject(IProjectModel project);

        void WatchForProjectDuplicate(string projectLogicalName);

        void StopWatchingForProjectDuplicate(string projectLogicalName);
    }
}
