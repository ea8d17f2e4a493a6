namespace Selsatia.Sollemex.Core.Project.ViewModels
{
    using Selsatia.Sollemex.Core.Contracts.Projects;
    using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

    /// <summary>
    /// Describes a viewmodel of a project file import processing dialog.
    /// </summary>
    public interface IFileImportProcessingViewModel : IProcessingViewModel
    {
        /// <summary>
        /// Gets the dummy view model of a project tile.
        /// </summary>
        IProjectTileDummyViewModel ProjectTileDummyViewModel { get; }
    }
}
