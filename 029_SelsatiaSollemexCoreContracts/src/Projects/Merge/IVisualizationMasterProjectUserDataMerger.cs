namespace Selsatia.Sollemex.Core.Contracts.Projects.Merge
{
    /// <summary>
    /// A merger that runs only for the visualization master device and gets the whole device project.
    /// </summary>
    public interface IVisualizationMasterProjectUserDataMerger : IProjectUserDataMerger
    {
    }
}
