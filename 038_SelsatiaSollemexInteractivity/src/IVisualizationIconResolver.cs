/*
 * Maps an icon number, given as int or text, to a resource key or a drawing brush.
 */
namespace Selsatia.Sollemex.Interactivity
{
    using System.Windows.Media;

    public interface IVisualizationIconResolver
    {
        DrawingBrush GetIcon(int index);

        DrawingBrush GetIcon(string index);

        string GetIconResourceKey(int index);

        string GetIconResourceKey(string index);
    }
}
