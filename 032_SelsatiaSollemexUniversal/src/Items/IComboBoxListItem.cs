/*
 * A combo box entry that supplies a DrawingBrush for the list to draw.
 */
using System.Windows.Media;

namespace Selsatia.Sollemex.Universal.Items
{
    public interface IComboBoxListItem
    {
        DrawingBrush Brush { get; }
    }
}
