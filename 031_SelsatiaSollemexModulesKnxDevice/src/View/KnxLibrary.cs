// Plainest form of the KNX library (its markup is not in the sources). It hosts the library tab region that the
// module fills with the Building and Devices tabs; in a SyriTro project (GONE mode) the tabs of the GONE mode region.
namespace Selsatia.Sollemex.Modules.KnxDevices.View
{
    using System.Windows.Controls;
    using Core.Contracts;
    using Interfaces;
    using Prism.Regions;

    /// <summary>
    /// The KNX library (region "KnxLibraryRegion") with its tabs (region "LibraryTabControlRegion", or
    /// "LibraryTabControlRegionGONEMode" while a SyriTro project is open).
    /// </summary>
    public class KnxLibrary : UserControl
    {
        public KnxLibrary(IBuildingAndDevicesItemsViewModel viewModel, ICurrentProjectProvider currentProjectProvider)
        {
            this.DataContext = viewModel;
            var tabs = new TabControl();
            RegionManager.SetRegionName(tabs, currentProjectProvider.GetCurrentOpenedProject()?.SyriTro == true ? "LibraryTabControlRegionGONEMode" : "LibraryTabControlRegion");
            this.Content = tabs;
        }
    }
}
