// Plain view written for the build: no XAML of it came with this part. The side bar hint shown while nothing is selected.
namespace Selsatia.Sollemex.Modules.KnxDevices.View
{
    using System.Windows.Controls;

    /// <summary>
    /// Side bar content of the KNX container while no item is selected.
    /// </summary>
    public class KnxSidebarNoSelection : UserControl
    {
    }
}
