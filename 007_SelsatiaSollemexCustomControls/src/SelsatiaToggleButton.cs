using System.Windows.Controls.Primitives;

namespace Selsatia.Sollemex.CustomControls
{
    /// <summary>
    /// Toggle button of the program's views; its look comes from the styles that target it.
    /// </summary>
    public class SelsatiaToggleButton : ToggleButton
    {
    }
}
