using System.Windows.Controls;

namespace Selsatia.Sollemex.CustomControls
{
    /// <summary>
    /// Menu item of SelsatiaMenu and SelsatiaContextMenu; its look comes from the styles that target it.
    /// </summary>
    public class SelsatiaMenuItem : MenuItem
    {
    }
}
