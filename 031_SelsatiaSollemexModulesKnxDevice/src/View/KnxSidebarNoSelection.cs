// Plainest form of the side bar hint shown while nothing is selected (its markup is not in the sources).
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
