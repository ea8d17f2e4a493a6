namespace Selsatia.Sollemex.Core.Contracts.Projects
{
    /// <summary>
    /// <see cref="IProjectTileDummyViewModel"/> is used to create a dummy project to show on import
    /// </summary>
    public interface IProjectTileDummyViewModel : IWorkbenchItemViewModelBase
    {
        /// <summary>
        /// Name shown on the placeholder tile while the import runs.
        /// </summary>
        string ProjectName { get; set; }
    }
}
