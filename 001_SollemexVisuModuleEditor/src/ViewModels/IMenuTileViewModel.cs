namespace Sollemex.VisuModule.Editor.ViewModels
{
    /// <summary>
    /// A tile that shows the visualization menu.
    /// </summary>
    public interface IMenuTileViewModel
    {
    }
}
