// Plainest form of the KNX container (its markup is not in the sources). It hosts the regions the container's
// incarnator and the modules fill: header, content, library, side bar and bottom.
namespace Selsatia.Sollemex.Modules.KnxDevices.View
{
    using System.Windows.Controls;
    using Core.Contracts;
    using Interfaces;
    using Prism.Regions;

    /// <summary>
    /// The KNX devices container (navigated to as "KnxContainer").
    /// </summary>
    public class KnxContainer : UserControl
    {
        public KnxContainer(IKnxTileContainerViewModelIncarnator incarnator, ILocatedItemsListViewModel locatedItemsListViewModel)
        {
            this.DataContext = incarnator;
            this.LocatedItemsListViewModel = locatedItemsListViewModel;

            var panel = new DockPanel();
            panel.Children.Add(CreateRegionHost(RegionNames.KnxContentHeaderRegion, Dock.Top));
            panel.Children.Add(CreateRegionHost(RegionNames.KnxLibraryRegion, Dock.Left));
            panel.Children.Add(CreateRegionHost(RegionNames.KnxContainerSideBarRegion, Dock.Right));
            panel.Children.Add(CreateRegionHost("KnxBottomRegion", Dock.Bottom));
            panel.Children.Add(CreateRegionHost("KnxContentRegion", Dock.Left));
            this.Content = panel;
        }

        /// <summary>
        /// The located items (buildings and devices) shown in the container.
        /// </summary>
        public ILocatedItemsListViewModel LocatedItemsListViewModel { get; }

        private static ContentControl CreateRegionHost(string regionName, Dock dock)
        {
            var host = new ContentControl();
            DockPanel.SetDock(host, dock);
            RegionManager.SetRegionName(host, regionName);
            return host;
        }
    }
}
