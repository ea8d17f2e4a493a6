using System.Windows.Controls;

namespace Selsatia.Sollemex.CustomControls
{
    /// <summary>
    /// Text block of the program's views; its look comes from the styles that target it.
    /// </summary>
    public class SelsatiaTextBlock : TextBlock
    {
    }
}
