/*
 * Clears views in one named region, across all regions, or those matching one model within a
 * region.
 */
using System;

namespace Selsatia.Sollemex.Universal.Interfaces
{
    public interface IRegionResetter
    {
        void ClearViews(String regionName);
        void ClearRegions();
        void ClearViewByModel(String regionName, IServiceObject model);
    }
}
