using System.Linq;
using System.Windows;

namespace Selsatia.Sollemex.CustomControls
{
    using Prism.Regions;
    using Prism.Regions.Behaviors;

    /// <summary>
    /// Keeps the tabs of a SelsatiaTabControl in the order of the region's views (their ViewSortHint),
    /// whatever order TabControlRegionAdapter adds them in.
    /// </summary>
    public class TabControlSortedItemsBehavior : RegionBehavior, IHostAwareRegionBehavior
    {
        public static readonly string BehaviorKey = "TabControlSortedItemsBehavior";

        private SelsatiaTabControl hostControl;

        public DependencyObject HostControl
        {
            get
            {
                return this.hostControl;
            }
            set
            {
                this.hostControl = value as SelsatiaTabControl;
            }
        }

        /// <summary>
        /// Attached after the adapter, so its handler runs once the adapter has added or removed a tab.
        /// </summary>
        protected override void OnAttach()
        {
            this.Region.ActiveViews.CollectionChanged += (sender, e) => this.SortItems();
        }

        private void SortItems()
        {
            var order = this.Region.Views.ToList();
            var sorted = this.hostControl.Items.Cast<object>().OrderBy(order.IndexOf).ToList();
            for (var index = 0; index < sorted.Count; index++)
            {
                if (!ReferenceEquals(this.hostControl.Items[index], sorted[index]))
                {
                    this.hostControl.Items.Remove(sorted[index]);
                    this.hostControl.Items.Insert(index, sorted[index]);
                }
            }
        }
    }
}
