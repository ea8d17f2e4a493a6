/*
 * Resolves an icon id, given as an int or a string, either to a WPF DrawingBrush or to a resource
 * key string.
 */
namespace Selsatia.Sollemex.Core.Contracts.Icons
{
    using System.Windows.Media;

    public interface IVisualizationIconResolver
    {
        DrawingBrush GetIcon(int iconId);

        DrawingBrush GetIcon(string iconId);

        string GetIconResourceKey(int iconId);

        string GetIconResourceKey(string iconId);
    }
}
