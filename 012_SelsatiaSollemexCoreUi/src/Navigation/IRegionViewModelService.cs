/*
 * Returns items of type T from a Prism IRegion, passed together with a region name.
 */
using System.Collections.Generic;
using Prism.Regions;

namespace Selsatia.Sollemex.Core.Ui.Navigation
{
    public interface IRegionViewModelService
    {
        IEnumerable<T> GetFrom<T>(IRegion region, string regionName);
    }
}
