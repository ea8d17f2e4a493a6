namespace Selsatia.Sollemex.Core.Ui.Interfaces.Buildings
{
    /// <summary>
    /// The view that shows a zoomed building level.
    /// </summary>
    public interface IBuildingZoomView
    {
    }
}
