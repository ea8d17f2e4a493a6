/*
 * A Prism region behavior that fills a SelsatiaZoomListBox host with the region's views. The views
 * are shown through a collection view sorted ascending by their SortIndexTile property. This only
 * happens when the list box has no ItemsSource of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Selsatia.Sollemex.CustomControls
{
    using System.ComponentModel;
    using Prism.Regions;
    using Prism.Regions.Behaviors;


    public class ListBoxSortedItemsBehavior : RegionBehavior, IHostAwareRegionBehavior
    {
        public static readonly string BehaviorKey = "ListBoxSortedItemsBehavior";

        private SelsatiaZoomListBox hostControl;

        public DependencyObject HostControl
        {
            get
            {
                return this.hostControl;
            }
            // Any host that is not a SelsatiaZoomListBox is stored as null, and OnAttach then
            // fails on it.
            set
            {
                this.hostControl = value as SelsatiaZoomListBox;
            }
        }

        protected override void OnAttach()
        {
            // A host that already has an ItemsSource is left as it is, and the region views are
            // not shown through this behavior.
            if (this.hostControl.ItemsSource == null)
            {
                CollectionViewSource cvs = new CollectionViewSource();
                cvs.Source = this.Region.Views;
                cvs.SortDescriptions.Add(new SortDescription("SortIndexTile", ListSortDirection.Ascending));
                this.hostControl.ItemsSource = cvs.View;
            }
        }
    }
}
