using System.Windows.Controls;

namespace Selsatia.Sollemex.CustomControls
{
    /// <summary>
    /// Tab control that TabControlRegionAdapter fills with a region's SelsatiaTabItem views.
    /// </summary>
    public class SelsatiaTabControl : TabControl
    {
    }
}
