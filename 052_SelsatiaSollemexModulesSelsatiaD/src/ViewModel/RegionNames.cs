/*
 * Holds the string names of UI regions so views and code refer to them by constant; two of the
 * values differ in word order from their field names.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.ViewModel
{
    public class RegionNames
    {

        public const string KnxContentHeaderRegion = "KnxContentHeaderRegion";
        public const string KnxContainerSideBarRegion = "KnxContainerSideBarRegion";
        /// <summary>
        /// The value reads "HeaderContentRegion", not the field's name, so lookups must use the
        /// constant.
        /// </summary>
        public const string ContentHeaderRegionKey = "HeaderContentRegion";
        public const string SideBarRegionKey = "SideBarContentRegion";
        public const string DeviceSidebarModuleContainer = "DeviceSidebarModuleContainer";

    }
}
