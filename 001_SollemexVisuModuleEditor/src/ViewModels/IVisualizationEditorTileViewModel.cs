namespace Sollemex.VisuModule.Editor.ViewModels
{
    /// <summary>
    /// The visualization editor tile of the editor's tile region.
    /// </summary>
    public interface IVisualizationEditorTileViewModel
    {
    }
}
