namespace Sollemex.VisuModule.Editor.ViewModels
{
    /// <summary>
    /// The data points tile of the editor's tile region.
    /// </summary>
    public interface IDataPointsTileViewModel
    {
    }
}
