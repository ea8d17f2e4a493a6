namespace Selsatia.Sollemex.Core.Contracts.Projects
{
    using Universal.Interfaces.ViewModels;

    /// <summary>
    /// Shows progress information about the ongoing import operation
    /// </summary>
    /// <remarks>
    /// Provides even ui content and behavior to let this overlay be displayed when appropriate, take 
    /// action depending on user input (cancel process) and be finished when a project was imported or there was
    /// a problem.
    /// </remarks>
    public interface IProjectImportProcessingViewModel : IProcessingViewModel
    {
        /// <summary>
        /// The project Tile Dummy View Model
        /// </summary>
        IProjectTileDummyViewModel ProjectTileDummyViewModel { get; }
    }
}
