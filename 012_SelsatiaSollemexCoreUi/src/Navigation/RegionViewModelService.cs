/*
 * Returns the DataContexts of type T from the active views of the named region, found through the
 * given region's RegionManager. Views that are not FrameworkElements, or whose DataContext is not
 * T, are skipped.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Prism.Regions;

namespace Selsatia.Sollemex.Core.Ui.Navigation
{
    public class RegionViewModelService : IRegionViewModelService
    {
        public IEnumerable<T> GetFrom<T>(IRegion region, string regionName)
        {
            return region.RegionManager.
                Regions[regionName].
                ActiveViews.OfType<System.Windows.FrameworkElement>().
                Select(v => v.DataContext).
                OfType<T>();
        }
    }
}
