/*
 * Finds a named region through the given region's manager and returns the DataContext of each
 * active view that is a FrameworkElement, keeping only those of type T. The query is lazy and runs
 * when enumerated.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Selsatia.Sollemex.Core.Extensions;
using Selsatia.Sollemex.Universal.Interfaces;
using Microsoft.Practices.Prism.Regions;

namespace Selsatia.Sollemex.Core.Navigation
{
    public class RegionViewModelService : IRegionViewModelService
    {
        public IEnumerable<T> GetFrom<T>(IRegion region, string regionName)
        {
            var currentRegion = region.RegionManager.Regions[regionName];
            
            var viewModels = currentRegion.ActiveViews.OfType<FrameworkElement>().Select(v => v.DataContext).OfType<T>();

            return viewModels;
        }
    }
}
