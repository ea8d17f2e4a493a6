using System.Windows.Controls;

namespace Selsatia.Sollemex.CustomControls
{
    /// <summary>
    /// Separator of the program's menus; its look comes from the styles that target it.
    /// </summary>
    public class SelsatiaSeparator : Separator
    {
    }
}
