namespace Sollemex.VisuModule.Editor.ViewModels
{
    /// <summary>
    /// The combined tile of the editor's tile region.
    /// </summary>
    public interface ICombinedTileViewModel
    {
    }
}
