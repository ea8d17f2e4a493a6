/*
 * Connects a Prism region to a SelsatiaZoomListBox without linking views in Adapt; it registers a
 * sorting behavior bound to the list box ahead of the base adapter's behaviors and creates a plain
 * Region.
 */
using Prism.Logging;
using Prism.Regions;

// ReSharper disable once CheckNamespace
namespace Selsatia.Sollemex.CustomControls
{
	public class ZoomListBoxRegionAdapter : RegionAdapterBase<SelsatiaZoomListBox>
    {
        public ZoomListBoxRegionAdapter(IRegionBehaviorFactory regionBehaviorFactory) : base(regionBehaviorFactory)
        {
            // EMPTY
        }

        /// <summary>
        /// Nothing is wired here, so this method does not copy the region's views into the list
        /// box.
        /// </summary>
        protected override void Adapt(IRegion region, SelsatiaZoomListBox regionTarget)
        {
        }

        protected override void AttachBehaviors(IRegion region, SelsatiaZoomListBox regionTarget)
        {
            region.Behaviors.Add(ListBoxSortedItemsBehavior.BehaviorKey,
            new ListBoxSortedItemsBehavior
            {
                HostControl = regionTarget
            });

            base.AttachBehaviors(region, regionTarget);
        }

		protected override IRegion CreateRegion()
        {
            return new Region();
        }

    }
}
