/*
 * Contract for the terminal import progress screen, adding a project tile placeholder view model
 * to the common processing view model.
 */
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

namespace Selsatia.Sollemex.Core.Project.ViewModels
{
    public interface ITerminalImportProcessingViewModel : IProcessingViewModel
    {
        IProjectTileDummyViewModel ProjectTileDummyViewModel { get; }
    }
}
