using System.Windows;

namespace Selsatia.Sollemex.Interactivity.RePositioning
{
    /// <summary>
    /// A hit area of the raster that a drag is tested against.
    /// </summary>
    public interface IRasterItem
    {
        bool GetIsMouseOver(Point mousePosition);
    }
}
