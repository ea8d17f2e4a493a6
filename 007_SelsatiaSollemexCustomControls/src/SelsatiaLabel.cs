using System.Windows.Controls;

namespace Selsatia.Sollemex.CustomControls
{
    /// <summary>
    /// Label of the program's views; its look comes from the styles that target it.
    /// </summary>
    public class SelsatiaLabel : Label
    {
    }
}
