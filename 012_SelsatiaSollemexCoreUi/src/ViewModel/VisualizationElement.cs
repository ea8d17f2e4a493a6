/*
 * Fixed text, brush and icon number for one visual choice, usable as a combo box list item.
 */
using System.Windows.Media;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal.Items;

namespace Selsatia.Sollemex.Core.Ui.ViewModel
{
    public class VisualizationElement : IVisualizationElement, IComboBoxListItem
    {
        public VisualizationElement(string text, DrawingBrush brush, int iconId)
        {
            Text = text;
            Brush = brush;
            IconId = iconId;
        }

        public int IconId { get; private set; }

        public string Text { get; private set; }

        public override string ToString()
        {
            // Puts the number first: icon 3 with text "Red" gives "3 Red".
            return IconId + " " + Text;
        }

        public DrawingBrush Brush { get; private set; }
    }
}
