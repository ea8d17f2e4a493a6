// Plain view written for the build: no XAML of the KNX library came with this part. It hosts the library tab region that the
// module fills with the Building and Devices tabs.
namespace Selsatia.Sollemex.Modules.KnxDevices.View
{
    using System.Windows.Controls;
    using Core.Contracts;
    using Interfaces;
    using Prism.Regions;

    /// <summary>
    /// The KNX library (region "KnxLibraryRegion") with its tabs (region "LibraryTabControlRegion").
    /// </summary>
    public class KnxLibrary : UserControl
    {
        public KnxLibrary(IBuildingAndDevicesItemsViewModel viewModel, ICurrentProjectProvider currentProjectProvider)
        {
            this.DataContext = viewModel;
            var tabs = new TabControl();
            RegionManager.SetRegionName(tabs, "LibraryTabControlRegion");
            this.Content = tabs;
        }
    }
}
