/*
 * New-project workbench tile: the workbench item base plus a display name.
 */
using Selsatia.Sollemex.Core.Contracts.Projects;

namespace Selsatia.Sollemex.Core.Ui.Project.Management
{
    public interface INewProjectTileViewModel : IWorkbenchItemViewModelBase
    {
        string DisplayName { get; }
    }
}
