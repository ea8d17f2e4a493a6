/*
 * Connects a Prism region to a SelsatiaTabControl. Adapt subscribes to the region's active views
 * and adds or removes them as tab items. AttachBehaviors registers a sorting behavior bound to the
 * same control ahead of the standard behaviors, and CreateRegion supplies a plain Region.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using Prism.Logging;
using Prism.Regions;

// ReSharper disable once CheckNamespace
namespace Selsatia.Sollemex.CustomControls
{
	/// <summary>
	/// Mirrors the region's active views into the tab control's Items. Every active view must be a
	/// SelsatiaTabItem, or the typed foreach cast throws.
	/// </summary>
	public class TabControlRegionAdapter : RegionAdapterBase<SelsatiaTabControl>
    {
        /// <summary>
        /// Overwritten by every Adapt call, so it holds the control from the most recent
        /// adaptation.
        /// </summary>
        private SelsatiaTabControl instance;

        public TabControlRegionAdapter(IRegionBehaviorFactory regionBehaviorFactory) : base(regionBehaviorFactory)
        {
			// EMPTY
		}

        protected override void Adapt(IRegion region, SelsatiaTabControl regionTarget)
        {  
			instance = regionTarget;

            // Only Add and Remove are mirrored; a Reset, Replace or Move leaves the tab items
            // unchanged.
            region.ActiveViews.CollectionChanged += (sender, e) =>
            {
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        foreach (SelsatiaTabItem newItem in e.NewItems)
                        {
                            regionTarget.Items.Add(newItem);
                        }
                        break;

                    case NotifyCollectionChangedAction.Remove:
                        foreach (SelsatiaTabItem oldItem in e.OldItems)
                        {
                            regionTarget.Items.Remove(oldItem);
                        }
                        break;

                    //Reset, Replace, Move
                    default:
                        break;
                }
            };
        }

        protected override void AttachBehaviors(IRegion region, SelsatiaTabControl regionTarget)
        {          
            region.Behaviors.Add(TabControlSortedItemsBehavior.BehaviorKey,
            new TabControlSortedItemsBehavior
            {
                HostControl = regionTarget
            });

            base.AttachBehaviors(region, regionTarget);
        }

        /// <summary>
        /// A plain Region does not activate views when they are added, so a view reaches the tab
        /// control only once something activates it.
        /// </summary>
        protected override IRegion CreateRegion()
        {
            return new Region();
        }

	}
}
