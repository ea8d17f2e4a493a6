/*
 * Declares a generic lookup over a Prism region that takes both the region and a region name.
 */
namespace Selsatia.Sollemex.Core.Navigation
{
    using System.Collections.Generic;

    using Microsoft.Practices.Prism.Regions;

    public interface IRegionViewModelService
    {
        IEnumerable<T> GetFrom<T>(IRegion region, string regionName);
    }
}
