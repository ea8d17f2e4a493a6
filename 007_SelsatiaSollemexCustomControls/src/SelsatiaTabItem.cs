using System.Windows.Controls;

namespace Selsatia.Sollemex.CustomControls
{
    /// <summary>
    /// Tab of a SelsatiaTabControl; module views derive from it to be shown as tabs.
    /// </summary>
    public class SelsatiaTabItem : TabItem
    {
    }
}
