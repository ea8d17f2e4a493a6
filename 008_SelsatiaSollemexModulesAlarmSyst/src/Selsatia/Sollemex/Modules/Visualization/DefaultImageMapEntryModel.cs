namespace Selsatia.Sollemex.Modules.Visualization
{
    /// <summary>
    /// Entry of a default visualization list. It carries the Visualization module's namespace and
    /// stands here because that module builds on these contracts.
    /// </summary>
    public class DefaultImageMapEntryModel
    {
    }
}
