namespace Selsatia.Sollemex.Core.Contracts.Projects.Merge
{
    /// <summary>
    /// A merger that gets only the device data below the physical device being merged.
    /// </summary>
    public interface IHierarchicalProjectUserDataMerger : IProjectUserDataMerger
    {
    }
}
