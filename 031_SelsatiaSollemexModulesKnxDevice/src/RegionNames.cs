/*
 * Holds constant region name strings, each equal to its own field name, so callers can refer to
 * one shared spelling.
 */
namespace Selsatia.Sollemex.Modules.KnxDevices
{
    public class RegionNames
    {
        public const string KnxContentHeaderRegion = "KnxContentHeaderRegion";
        public const string KnxLibraryRegion = "KnxLibraryRegion";
        public const string KnxContainerSideBarRegion = "KnxContainerSideBarRegion";
    }
}
