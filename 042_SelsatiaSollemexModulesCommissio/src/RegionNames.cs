/*
 * Holds the name of the region that lists commissioning items.
 */
namespace Selsatia.Sollemex.Modules.Commissioning
{
    public class RegionNames
    {
        public const string CommissioningListRegion = "CommissioningListRegion";
    }
}
